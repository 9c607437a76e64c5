/*
 * Runs one slot spin from bet to payout. Spin charges the bet outside free spins and starts the
 * reels. StartSpin posts the request and starts a watchdog that shows a bad-connection overlay
 * after three seconds without a reply. The response handler stores the server's deck, lays it onto
 * the reels and starts SpinStopper, which halts the reels by index order. CheckWin then scores
 * each active line from the deck and sets the budget from the server, and ControlSpinResult sets
 * win tiers and free spins. ApplyResult and LongSpin slow the reels after a second bonus or
 * scatter on a line, and static events report start, response, result and end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using BE;
using BestHTTP;
using LitJson;
using UnityEngine;

public class SpinController
{
    /// <summary>
    /// Seconds SpinStopper waits before stopping a reel; ApplyResult gives each reel one of these
    /// two values, the longer one to reels in a bonus or scatter suspense range.
    /// </summary>
    public const float SPIN_STOP_TIME_NORMAL = 0.3f;
    public const float SPIN_STOP_TIME_BONUS = 3f;

    /// <summary>
    /// Raised at the end of CheckWin with the machine's name and id, the line count, the bet and
    /// the spin result.
    /// </summary>
    public static SpinCompletedDelegateHandler SpinCompleted;

    /// <summary>
    /// Index of the next reel SpinStopper will stop; -1 until StartSpin sets it to 0, and
    /// SpinStopper advances it after each Stop so a restarted stopper resumes where the last one
    /// left off.
    /// </summary>
    private int _activeReel = -1;
    /// <summary>
    /// Set by StopSpin; SpinStopper then skips its delays between reels and LongSpin stops waiting
    /// for slowed reels and keeps their normal speed.
    /// </summary>
    private bool _fastStop;
    private readonly GameController _gameController;
    /// <summary>
    /// Highest scatter count found on any single line by ApplyResult; three or more award free
    /// spins in ControlSpinResult.
    /// </summary>
    private int _scatterCount;
    private SpinResult _spinResult;
    public readonly SlotGame _slotGame;

    /// <summary>
    /// Sum of line wins from the last CheckWin, before any budget change.
    /// </summary>
    private long _spinWin;

    private Coroutine _spinStopperCoroutine;
    private LevelController _levelController;
    /// <summary>
    /// Server symbol ids in reel-major order, RowCount entries per reel, so the symbol at reel r,
    /// row w is at RowCount * r + w.
    /// </summary>
    private List<int> _deck = new List<int>();
    private readonly PanLog _log = new PanLog("SpinController", DebugLevels.Log);

    /// <summary>
    /// Free spins indexed by scatter count minus one, taken from the single Scatter symbol's reward
    /// table (null when the machine has no Scatter, so no free spins). SingleOrDefault throws if the
    /// machine defines more than one Scatter symbol.
    /// </summary>
    private int[] _freeSpinWins;
    /// <summary>
    /// Time the spin request was sent; cleared when a response arrives, which ends the
    /// CheckResponseTime loop.
    /// </summary>
    private DateTime? _spinDate;
    public bool IsSlotSpinning;

    /// <summary>
    /// Bonus and scatter hits found by ApplyResult, each with zero win; CheckWin starts the win
    /// list from them.
    /// </summary>
    private List<WinItem> _specialLines = new List<WinItem>();

    public SpinController(SlotGame slotGame)
    {
        _slotGame = slotGame;
        _gameController = GameController.Instance;
        _gameController.FreeSpinUiController.CurrentSlotGame = _slotGame;
        _levelController = _gameController.LevelController;
        _freeSpinWins = (from s in _gameController.CurrentSlotMachine.SymbolList where s.type == SymbolType.Scatter select s).SingleOrDefault()?.reward;
    }

    public long SpinWin
    {
        get { return _spinWin; }
    }

    /// <summary>
    /// Guards Spin against reentry; a failed request clears it so SpinStopper stops the reels
    /// without scoring them.
    /// </summary>
    public bool InSpin { get; set; }

    public static event Action<SpinResult> SpinEnd;
    public static event Action SpinStart;
    public static event Action<long> FreeSpinRewardChanged;
    public static event Action<SpinResponseDTO> SpinResponseReceived;
    /// <summary>
    /// Raised once the reels have started stopping after a response, or after no response.
    /// </summary>
    public event Action StopEnabled;

    /// <summary>
    /// Polls every half second while a request is pending, showing the bad-connection overlay once
    /// more than three seconds have passed since _spinDate and hiding it otherwise; when _spinDate
    /// is cleared the loop ends and the overlay is hidden.
    /// </summary>
    private IEnumerator CheckResponseTime()
    {
        while (_spinDate != null)
        {
            if (DateTime.UtcNow.Subtract((DateTime)_spinDate).TotalSeconds > 3)
            {
                GameController.Instance.BadConnectionOverlay.Show();
            }
            else
            {
                GameController.Instance.BadConnectionOverlay.Hide();
            }
            yield return new WaitForSeconds(0.5f);
        }
        GameController.Instance.BadConnectionOverlay.Hide();
    }

    /// <summary>
    /// Returns InSpin while a spin is running and NoGold when the budget cannot cover the bet;
    /// otherwise starts the reels and the request and returns Success.
    /// </summary>
    public SlotReturnCode Spin()
    {
        if (InSpin)
            return SlotReturnCode.InSpin;
        InSpin = true;

        // Only paid spins reset the free-spin totals, grant XP and pig-bank progress for the bet
        // and deduct it; during free spins the budget is untouched.
        if (!_slotGame.InFreeSpin)
        {
            _slotGame.FreeSpinTotalCount = 0;
            _slotGame.FreeSpinTotalWins = 0L;
            // E.g. a budget of 90 and a total bet of 100 refuses the spin; InSpin is cleared so
            // the next call can try again.
            if (_slotGame.Budget < _slotGame.TotalBet)
            {
                InSpin = false;
                return SlotReturnCode.NoGold;
            }

            _levelController.GainXp(_slotGame.TotalBet);
            _levelController.GainPigBank(_slotGame.TotalBet);

            _slotGame.Budget -= _slotGame.TotalBet;
        }

        _spinResult = new SpinResult();

        _slotGame.HideAllLines();
        for (var i = 0; i < _slotGame.Reels.Count; i++)
            _slotGame.Reels[i].Spin();
        _slotGame.TotalSpinWin = 0L;
        _fastStop = false;
        _activeReel = -1;
        _slotGame.RealBonusGameWin = 0L;
        StartSpin();

        // Outside free spins the count was just set to 0, so this only counts down free spins;
        // e.g. with 1 left it drops to 0 and this spin is flagged as the last, which
        // ControlSpinResult undoes if it wins more spins.
        if (_slotGame.FreeSpinTotalCount > 0)
        {
            _slotGame.FreeSpinTotalCount--;
            if (_slotGame.FreeSpinTotalCount == 0)
                _spinResult.FreeSpinEnd = true;
        }

        return SlotReturnCode.Success;
    }

    public void StartSpin()
    {
        // Reset so SpinStopper, started by the response handler, begins with the first reel.
        _activeReel = 0;
        var request = new PanHTTPRequest(new Uri(ConnectionController.SpinUrl),
                HTTPMethods.Post, OnGetDeckRequestFinished);
        var spinRequest = new SpinRequestDTO
        {
            version = _gameController.CurrentSlotMachine.Version,
            line = _slotGame.RealLine,
            reelBet = _slotGame.RealBet,
            freeSpin = false,
        };

        // Set before sending so the watchdog measures the whole round trip.
        _spinDate = DateTime.UtcNow;
        CoroutineController.Instance.StartChildCoroutine(CheckResponseTime());

        var json = JsonMapper.ToJson(spinRequest);
        request.SetHeader("Content-type", "application/json");
        request.RawData = Encoding.UTF8.GetBytes(json);
        request.SendRequest(PanRequestTypes.Critical);
        if (SpinStart != null)
            SpinStart();
    }

    /// <summary>
    /// Stops reels from _activeReel onward, waiting between stops for the next reel's SpinStopTime
    /// unless a fast stop was requested, then waits for the last reel to finish.
    /// </summary>
    private IEnumerator SpinStopper()
    {
        {
            for (var i = _activeReel; i < _slotGame.Reels.Count; i++)
            {
                _slotGame.Reels[i].Stop(_slotGame.Reels[i]);
                _activeReel++;

                if (i != _slotGame.Reels.Count - 1)
                {
                    if (!_fastStop)
                        yield return new WaitForSeconds(_slotGame.Reels[i + 1].SpinStopTime);
                }
                else
                {
                    yield return new WaitUntil(() => _slotGame.Reels[_slotGame.Reels.Count - 1].Completed);
                }
            }
        }
        yield return new WaitUntil(() => _slotGame.Reels[_slotGame.Reels.Count - 1].Completed);

        // InSpin is already false after a failed or missing response, so nothing is scored;
        // SpinEnd is still raised.
        if (InSpin)
        {
            CheckWin();
            ControlSpinResult();
        }

        InSpin = false;
        _slotGame.InResult = true;

        if (SpinEnd != null)
            SpinEnd(_spinResult);
    }

    /// <summary>
    /// Tiers are tested separately against TotalBet times each configured multiplier, so several
    /// can be set at once; e.g. a bet of 100 and a big-win multiplier of 10 set BigWin for any win
    /// of 1000 or more.
    /// </summary>
    public void ControlSpinResult()
    {
        _spinResult.Win = _spinWin;
        _slotGame.NewFreeSpinCount = 0;
        if (_spinWin >= _slotGame.TotalBet * _gameController.ClientConfigData.SpecialWinMultiplier.BigWinMultiplier)
            _spinResult.BigWin = true;
        if (_spinWin >= _slotGame.TotalBet * _gameController.ClientConfigData.SpecialWinMultiplier.MegaWinMultiplier)
            _spinResult.MegaWin = true;
        if (_spinWin >= _slotGame.TotalBet * _gameController.ClientConfigData.SpecialWinMultiplier.HugeWinMultiplier)
            _spinResult.HugeWin = true;
        if (_spinWin >= _slotGame.TotalBet * _gameController.ClientConfigData.SpecialWinMultiplier.ExxtraWinMultiplier)
            _spinResult.ExtraWin = true;
        // Three or more scatters add the table entry for that count, e.g. 3 scatters read index 2;
        // clearing FreeSpinEnd keeps a session going when its last spin wins more spins.
        if (_scatterCount > 2)
        {
            _slotGame.NewFreeSpinCount = _freeSpinWins[_scatterCount - 1];
            _slotGame.FreeSpinTotalCount += _slotGame.NewFreeSpinCount;
            _spinResult.FreeSpinEnd = false;
        }
    }

    /// <summary>
    /// Scores every active line from _deck, sets the budget and raises SpinCompleted; it relies on
    /// ApplyResult having filled _specialLines for this spin.
    /// </summary>
    public void CheckWin()
    {
        _spinWin = 0L;

        if (_specialLines.Count > 0)
        {
            // A new list is built so the Adds below do not change _specialLines.
            _slotGame.Wins = new List<WinItem>(_specialLines);
        }
        else
        {
            _slotGame.Wins.Clear();
        }

        var symbols = new int[_slotGame.Reels.Count];
        for (var i = 0; i < _slotGame.RealLine; i++)
        {
            var line = GetLineController(i);
            for (var j = 0; j < _slotGame.Reels.Count; j++)
                symbols[j] = _deck[_slotGame.SlotMachine.RowCount * j + line.Slots[j]];
            var count = 0;
            var runStarted = false;
            var initSymbol = -1;
            // Counts the run from the leftmost reel: later reels extend it while they hold the
            // first symbol or a Wild, and it ends at the first other symbol, so a leading Wild
            // continues only through Wilds.
            for (var j = 0; j < _slotGame.Reels.Count; j++)
            {
                if (!runStarted)
                {
                    initSymbol = symbols[j];
                    runStarted = true;
                    count++;
                }
                else if (initSymbol == symbols[j] || _slotGame.SlotMachine.SymbolList[symbols[j]].type == SymbolType.Wild)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }

            line.MatchCount = count;
            if (initSymbol == -1)
                continue;
            if (count == 5)
                _spinResult.FiveInRow = true;
            var symbol = _slotGame.SlotMachine.SymbolList[initSymbol];
            // Only runs starting with a Normal or Wild symbol pay; lines led by bonus or scatter
            // symbols add nothing here.
            if (symbol.type == SymbolType.Normal || symbol.type == SymbolType.Wild)
            {
                if (count == 0 || symbol.reward[count - 1] == 0)
                    continue;
                // Payout is the reward indexed by run length minus one, times the per-line bet;
                // e.g. a reward of 5 for three in a row at RealBet 10 adds 50.
                var win = symbol.reward[count - 1] * _slotGame.RealBet;
                _slotGame.Wins.Add(new WinItem(i, initSymbol, count, win));
                _spinWin += win;
            }
        }
        // The last free spin has already used up the count, so it is known by FreeSpinEnd; its win
        // counts in the free-spin total and its budget comes from the server as on a paid spin.
        if (_slotGame.InFreeSpin || _spinResult.FreeSpinEnd)
        {
            _slotGame.FreeSpinTotalWins += _spinWin;
            FireFreeSpinRewardChanged(_slotGame.FreeSpinTotalWins);
        }
        if (!_slotGame.InFreeSpin)
        {
            // Budget already had the bet taken off in Spin, so Budget plus the win should equal
            // the server's budget; a difference is only logged.
            _log.Write($"Old Budget: {_slotGame.Budget}, Budget [Server]: {_gameController.CurrentBudget}, SpinWin [Client]: {_spinWin}, NewBudget [Client]: {_slotGame.Budget + _spinWin}");

            if (_slotGame.Budget + _spinWin != _gameController.CurrentBudget)
            {
                _log.Error("CLIENT & SERVER DO NOT MATCH! ---> Diff: " + (_gameController.CurrentBudget - (_slotGame.Budget + _spinWin)));
            }

            _slotGame.TotalSpinWin += _spinWin;

            // A jackpot spin adds the line win to the local budget; otherwise the budget is taken
            // from the server, less the coin amount the level controller computes for a level-up.
            if (IsJackpot)
            {
                _slotGame.Budget += _spinWin;
            }
            else
            {
                _gameController.LevelController.CalculateLevelUpCoinAmount();

                _slotGame.Budget = _gameController.CurrentBudget - _gameController.LevelController.CoinAmount;
            }
        }
        _spinResult.Win = _spinWin;
        if (SpinCompleted != null)
            SpinCompleted(_slotGame.SlotMachine.Name, _slotGame.SlotMachine.Id, _slotGame.RealLine, _slotGame.RealBet, _spinResult);
    }

    /// <summary>
    /// Hides the reel particle, marks a fast stop and restarts SpinStopper from _activeReel, so
    /// reels already stopped are not stopped again and the rest stop without delay.
    /// </summary>
    public void StopSpin()
    {
        _slotGame.ReelParticle.SetActive(false);
        _fastStop = true;
        CoroutineController.Instance.StopChildCoroutine(_spinStopperCoroutine);
        _spinStopperCoroutine = CoroutineController.Instance.StartChildCoroutine(SpinStopper());

        IsSlotSpinning = false;
    }

    public bool IsJackpot { get; set; }

    /// <summary>
    /// Called by the HTTP layer when the spin request ends; on success the deck is applied before
    /// the stopper starts, so the reels hold their final symbols before they stop.
    /// </summary>
    private void OnGetDeckRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
    {
        // With no response, the reels are still stopped, but not scored: there is no new deck.
        // _spinDate is left set, so the watchdog keeps running.
        if (response == null)
        {
            _log.Error("Response is NULL");
            InSpin = false;
            _slotGame.Wins.Clear();
            _spinStopperCoroutine = CoroutineController.Instance.StartChildCoroutine(SpinStopper());
            if (StopEnabled != null) StopEnabled();
            return;
        }

        // Clearing this ends the watchdog for both success and error statuses.
        _spinDate = null;

        if (response.StatusCode == 200)
        {
            var jsonReader = new JsonReader(response.DataAsText);
            var result = JsonMapper.ToObject<SpinResponseDTO>(jsonReader);
            _deck = result.spinResult;
            // A jackpot counts only when the response carries a positive total prize; it decides
            // how CheckWin sets the budget.
            IsJackpot = result.jackpotResponse != null && result.jackpotResponse.totalJackpotPrize > 0;
            _spinResult.JackpotResponseData = result.jackpotResponse;
            if (result.updateSlot)
            {
                _gameController.UpdateSlotMachineData(result.slotData);
            }

            _gameController.TargetPayoutTable = result.rate;
            _gameController.SetLuck(result.tempLuck);
            // The server's budget is kept apart from the slot's own budget; CheckWin compares the
            // two.
            _gameController.CurrentBudget = result.currentBudget;

            ApplyResult();

            _spinStopperCoroutine = CoroutineController.Instance.StartChildCoroutine(SpinStopper());
            if (StopEnabled != null) StopEnabled();

            if (IsJackpot)
            {
                _gameController.JackpotWofController.JackpotResponse = result.jackpotResponse;

                CoroutineController.Instance.StartChildCoroutine(_gameController.JackpotWofController.ShowJackpotWofCoroutine());
            }

            if (SpinResponseReceived != null)
                SpinResponseReceived(result);
        }
        else
        {
            _log.Error($"Bad Spin Request -> StatusCode: {response.StatusCode}, Response: {response.DataAsText}");
            // As with no response, the reels stop without a score.
            InSpin = false;
            _slotGame.Wins.Clear();
            // StopSpin restarts the stopper as a fast stop, so the reels halt without delays.
            StopSpin();

            GameController.Instance.NoInternetOverlay.Show();
        }
    }

    /// <summary>
    /// Sets each reel's final symbols from _deck, finds lines with bonus or scatter hits, sets reel
    /// stop delays and starts LongSpin.
    /// </summary>
    public void ApplyResult()
    {
        _specialLines.Clear();
        for (var i = 0; i < _slotGame.Reels.Count; i++)
        {
            var reel = _slotGame.Reels[i];
            reel.SpeedMax = _slotGame.Reels[0].SpeedMax;
            var symbols = new int[_slotGame.SlotMachine.RowCount];
            for (var j = 0; j < _slotGame.SlotMachine.RowCount; j++)
                symbols[j] = _deck[_slotGame.SlotMachine.RowCount * i + j];
            reel.ApplyResult(symbols);
        }
        var lineSymbols = new int[_slotGame.Reels.Count];

        int bonusStartIndex = 4;
        _scatterCount = 0;
        int firstHiddenBonus = 0;
        int lastHiddenBonus = _slotGame.Reels.Count - 1;
        for (var i = 0; i < _slotGame.RealLine; i++)
        {
            var line = GetLineController(i);
            // Bonus and scatter symbols are counted per line at any position, not as a run from
            // the left.
            var bonusReelCount = 0;
            var scatterReelCount = 0;
            for (var j = 0; j < _slotGame.Reels.Count; j++)
            {
                lineSymbols[j] = _deck[_slotGame.SlotMachine.RowCount * j + line.Slots[j]];
                if (_slotGame.SlotMachine.SymbolList[lineSymbols[j]].type == SymbolType.Bonus)
                {
                    bonusReelCount++;

                    // firstHiddenBonus is the reel after the second hit on the first line that has
                    // one; a second hit is at reel 1 or later, so the value is at least 2 and 0
                    // means none was found.
                    if (bonusReelCount == 2 && firstHiddenBonus == 0)
                    {
                        firstHiddenBonus = j + 1;
                    }

                    // From the third hit on, the spin counts as a bonus game, and a zero-win item
                    // is added each time this line's count grows.
                    if (bonusReelCount > 2)
                    {
                        lastHiddenBonus = j;
                        if (j < bonusStartIndex) bonusStartIndex = j;

                        _slotGame.InBonusGame = true;
                        _spinResult.BonusGame = true;

                        _specialLines.Add(new WinItem(i, lineSymbols[j], bonusReelCount, 0));
                    }
                }
                else if (_slotGame.SlotMachine.SymbolList[lineSymbols[j]].type == SymbolType.Scatter)
                {
                    scatterReelCount++;

                    if (scatterReelCount == 2 && firstHiddenBonus == 0)
                    {
                        firstHiddenBonus = j + 1;
                    }

                    if (scatterReelCount > 2)
                    {
                        lastHiddenBonus = j;
                        if (j < bonusStartIndex) bonusStartIndex = j;

                        // _scatterCount keeps the highest count over all lines, and the free-spin
                        // award follows it.
                        if (_scatterCount < scatterReelCount)
                        {
                            _scatterCount = scatterReelCount;
                            _spinResult.FreeSpin = _freeSpinWins[_scatterCount - 1];
                        }

                        _specialLines.Add(new WinItem(i, lineSymbols[j], scatterReelCount, 0));
                    }
                }
            }
        }

        var speedMax = _slotGame.Reels[0].SpeedMax;

        // Reels from firstHiddenBonus through lastHiddenBonus stop slowly; e.g. on 5 reels, a
        // second bonus on reel 1 and no third gives reels 2 to 4 the 3-second delay, while a third
        // on reel 3 limits it to reels 2 and 3.
        for (var i = 0; i < _slotGame.Reels.Count; i++)
        {
            if (firstHiddenBonus > 0 && i >= firstHiddenBonus && i <= lastHiddenBonus)
            {
                _slotGame.Reels[i].SpinStopTime = SPIN_STOP_TIME_BONUS;
            }
            else
            {
                _slotGame.Reels[i].SpinStopTime = SPIN_STOP_TIME_NORMAL;
            }
        }

        CoroutineController.Instance.StartChildCoroutine(LongSpin(firstHiddenBonus, lastHiddenBonus));
    }

    /// <summary>
    /// Walks the reels in order; reels in the range first to last spin faster and brake harder by
    /// the slot's multipliers, with a particle and start sound, until they finish or a fast stop is
    /// requested, then their speed and braking are restored.
    /// </summary>
    private IEnumerator LongSpin(int first, int last)
    {
        var speedMax = _slotGame.Reels[0].SpeedMax;
        var breakAcceleration = _slotGame.Reels[0].BreakAcceleration;
        var reelAudio = AudioController.Instance.BonusReelAudioSource;

        for (var i = 0; i < _slotGame.Reels.Count; i++)
        {
            if (first > 0 && i >= first && i <= last) // Show only hidden bonus
            {
                _slotGame.Reels[i].SpeedMax = _fastStop ? speedMax : speedMax * _slotGame.SpeedMaxMultipler;
                _slotGame.Reels[i].BreakAcceleration = _fastStop ? breakAcceleration : breakAcceleration * _slotGame.breakAccelerationMultiplier;

                var particle = _slotGame.ReelParticle;
                if (particle != null)
                {
                    if (AudioController.Instance.SoundStatus == SoundStatus.On)
                    {
                        if (_gameController.CurrentSlotGame.BonusReelStartAudioClip != null)
                        {
                            reelAudio.PlayOneShot(_gameController.CurrentSlotGame.BonusReelStartAudioClip);
                        }
                    }

                    var currentPosition = particle.transform.position;
                    currentPosition.x = _slotGame.Reels[i].transform.position.x;
                    particle.transform.position = currentPosition;
                    particle.SetActive(true);
                }

                // Waiting for each reel in turn keeps the particle on one reel at a time.
                yield return new WaitUntil(() => _slotGame.Reels[i].Completed || _fastStop);

                if (_fastStop)
                {
                    reelAudio.Stop();
                }
                else
                {
                    if (AudioController.Instance.SoundStatus == SoundStatus.On && _gameController.CurrentSlotGame.BonusReelEndAudioClip != null)
                    {
                        reelAudio.PlayOneShot(_gameController.CurrentSlotGame.BonusReelEndAudioClip);
                    }
                }

                if (particle != null) particle.SetActive(false);

                _slotGame.Reels[i].SpeedMax = speedMax;
                _slotGame.Reels[i].BreakAcceleration = breakAcceleration;
            }
            else
            {
                yield return new WaitUntil(() => _slotGame.Reels[i].Completed || _fastStop);
                reelAudio.Stop();
            }
        }
    }

    public Line GetLineController(int idx)
    {
        return _slotGame.SlotMachine.LineList[idx];
    }

    /// <summary>
    /// Returns the first symbol of the given type, or null if none.
    /// </summary>
    public Symbol GetSymbolByType(SymbolType type)
    {
        for (var i = 0; i < _slotGame.SlotMachine.SymbolList.Count; i++)
            if (_slotGame.SlotMachine.SymbolList[i].type == type)
                return _slotGame.SlotMachine.SymbolList[i];
        return null;
    }

    /// <summary>
    /// Raises FreeSpinRewardChanged only when it has subscribers.
    /// </summary>
    public void FireFreeSpinRewardChanged(long totalReward)
    {
        if (FreeSpinRewardChanged != null)
            FreeSpinRewardChanged(totalReward);
    }
}
