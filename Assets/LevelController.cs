/*
 * Turns gained experience into levels and piggy-bank savings for the user, and decides when the
 * level-up popup may show. GainXp adds scaled XP, uses up level caps from GameInfo.LevelCaps while
 * the XP reaches the current cap, and fires LevelUp. FireLevelUpEvent then either shows the popup
 * at once or waits for the spin end, splashes, the jackpot wheel, free spins or the mini game,
 * counting pending splash waits in _splashRegisterCount. CalculateLevelUpCoinAmount sums gift
 * coins and newly unlocked bets for the levels gained since _userOldLevel. ShowLevelUpPopup hands
 * those totals to the popup and then clears them, so the amounts are nonzero only if the
 * calculation ran first. When the popup closes, CheckSlotMachineUnlock looks for a ready slot
 * whose required level was just passed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using BE;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Dranolio.PanNavigation.Models;
using SlotExtraLibrary.Helpers.Enums;
using Random = UnityEngine.Random;


public class LevelController
{
    public GameInfo GameInfo;
    public event Action<int, int> LevelUp;
    public event Action<SlotItemInfo> SlotUnlocked;
    public event Action<long> XpChanged;
    public event Action<long> PigBankChanged;
    public bool IsLevelUp { get { return _isLevelUp; } }

    private User _user;
    /// <summary>
    /// Level held before the latest GainXp; CalculateLevelUpCoinAmount and CheckSlotMachineUnlock
    /// walk the levels from this value plus one up to the current level.
    /// </summary>
    private int _userOldLevel;
    /// <summary>
    /// Gift coins gathered for the pending popup; it returns to zero once the popup is registered.
    /// </summary>
    public int CoinAmount;
    private bool _maxBetUnlocked;
    private int _maxBet;
    private bool _isLevelUp;
    /// <summary>
    /// Count of pending splash waits (big win or five in a row, free spins, bonus game);
    /// SplashControllerOnAllSplashesEnd decrements it and shows the popup when it reaches zero.
    /// </summary>
    private int _splashRegisterCount;
    public int UnlockedSlotId { get; set; }

    public LevelController(User user, GameInfo gameInfo)
    {
        _user = user;
        GameInfo = gameInfo;
    }

    private GameController _gameController { get { return GameController.Instance; } }

    /// <summary>
    /// Example: at level 1 with Xp 90, caps of 100 and 250, and a third cap above 40, a gain of 300
    /// at multiplier 1 makes Xp 390, then 290 at level 2, then 40 at level 3, and LevelUp fires
    /// once with (3, 1).
    /// </summary>
    public void GainXp(long experience)
    {
        _isLevelUp = false;

        double mul = 1;

        if (_gameController.ActiveUser.IsVIP)
        {
            mul = _gameController.ClientConfigData.VipXpMultiplier;
        }

        // Math.Floor drops the fraction after scaling, so 15 XP at a VIP multiplier of 1.5 adds
        // 22.
        _user.Xp += (ObscuredLong)(long)Math.Floor(experience * mul);

        _userOldLevel = _user.Level;
        // One large gain can cross several levels; each pass subtracts the cap of the level being
        // left, so leftover XP carries over. Caps are indexed by Level - 1, so levels start at 1
        // and the table needs an entry for every reachable level.
        while ((long)_user.Xp >= GameInfo.LevelCaps[_user.Level - 1].experience)
        {
            _isLevelUp = true;
            _user.Xp -= GameInfo.LevelCaps[_user.Level - 1].experience;
            _user.Level++;
        }

        // Fires at most once per call, with the final level and the level before the gain, however
        // many levels were crossed.
        if (_isLevelUp)
            FireLevelUpEvent(_user.Level, _userOldLevel);

        if (XpChanged != null)
            XpChanged((long)_user.Xp);
    }
    
    /// <summary>
    /// Adds PiggyBankConstant times the bet, truncated to a whole number, and clamps the result to
    /// the current level's cap. Example: a bet of 1000 at 0.05 adds 50, but a bank of 980 with a
    /// cap of 1000 ends at 1000.
    /// </summary>
    public void GainPigBank(long totalBet)
    {
        _user.PiggyBank += (long)(totalBet * _gameController.PiggyBankController.PiggyBankConstant);

        long capAmount = GetCurrentPigBankCap();

        if (_user.PiggyBank > capAmount)
            _user.PiggyBank = capAmount;

        if (PigBankChanged != null)
            PigBankChanged(_user.PiggyBank);
    }

    public long GetCurrentLevelCap()
    {
        return GameInfo.LevelCaps[_user.Level - 1].experience;
    }

    public long GetCurrentPigBankCap()
    {
        return GameInfo.LevelCaps[_user.Level - 1].pigBankCap;
    }

    public int GetCurrentMaxBetIndex()
    {
        return GameInfo.LevelCaps[_user.Level - 1].maxBetIndex;
    }

    public List<int> GetCurrentTempBetList()
    {
        // Returns the current slot's live list, the same one CalculateLevelUpCoinAmount adds newly
        // unlocked bets to.
        return SceneSlotGame.Instance.Slot.TempBetList;
    }

    public long GetCurrentXp()
    {
        return (long)_user.Xp;
    }

    private void FireLevelUpEvent(int userLevel, int oldLevel)
    {
        if (LevelUp != null)
            LevelUp(userLevel, oldLevel);

        //If level up scene is showed while a slot game scele, register to end of spin controller event.
        //Otherwise call level up popup right away 
        if (_gameController.CurrentSceneSlotGame != null)
        {
            // During a spin the popup waits for the spin to end, so it does not cover the spin
            // result.
            // Out of a spin (a claimed quest), the popup waits only while the last spin's splash,
            // jackpot wheel, bonus game or free spins still go; once they are over it shows now.
            if (_gameController.CurrentSlotGame.SpinController.InSpin)
                SpinController.SpinEnd += SpinController_SpinEnd;
            else if (_gameController.WindowFlowController.IsSemaphoreDown((int)(WindowSemaphoreFlags.Splash | WindowSemaphoreFlags.Jackpot | WindowSemaphoreFlags.BonusGame | WindowSemaphoreFlags.FreeSpin)))
                ShowLevelUpPopup();
            else
                CheckPopupConditions();
        }
        else
        {
            // Outside a slot scene there is nothing to wait on, so the popup shows at once.
            ShowLevelUpPopup(false);
        }
    }

    private void SpinController_SpinEnd(SpinResult spinResult)
    {
        // Unsubscribing first makes the handler run for a single spin end only.
        SpinController.SpinEnd -= SpinController_SpinEnd;
        CheckPopupConditions();
    }

    private void CheckPopupConditions()
    {
        // Before the slot's first spin there is no result to wait on: the popup shows now.
        if (_gameController.CurrentSceneSlotGame.SpinResult == null)
        {
            ShowLevelUpPopup();
            return;
        }

        // A big win or five in a row registers for the splash end after a 0.2 s delay, and only if
        // a splash is active by then; the wait is counted either way.
        if (_gameController.CurrentSceneSlotGame.SpinResult.BigWin || _gameController.CurrentSceneSlotGame.SpinResult.FiveInRow)
        {
            RegisterToSplashEnd(false);
            _splashRegisterCount++;
        }

        if (_gameController.CurrentSceneSlotGame.SpinResult.Jackpot)
        {
            // A jackpot waits on the wheel closing and is not counted in _splashRegisterCount.
            _gameController.JackpotWofController.JackpotClosedEvent += JackpotWofControllerOnJackpotClosedEvent;
        }

        if (_gameController.CurrentSceneSlotGame.SpinResult.FreeSpin > 0)
        {
            // Free spins are counted now, but the splash registration happens only when the free
            // spins end.
            _gameController.FreeSpinUiController.FreeSpinEndForSplashController += FreeSpinUiControllerOnFreeSpinEndForSplashController;
            _splashRegisterCount++;
        }

        if (_gameController.CurrentSceneSlotGame.SpinResult.BonusGame)
        {
            _gameController.CurrentSceneSlotGame.MiniGame.MiniGameFinish += MiniGameFinish;
            _splashRegisterCount++;
        }

        // If any wait was set up, the handlers decide when the popup shows; otherwise it shows
        // now.
        if (_gameController.CurrentSceneSlotGame.SpinResult.BigWin || _gameController.CurrentSceneSlotGame.SpinResult.FiveInRow || _gameController.CurrentSceneSlotGame.SpinResult.FreeSpin != 0 || _gameController.CurrentSceneSlotGame.SpinResult.BonusGame || _gameController.CurrentSceneSlotGame.SpinResult.Jackpot) return;

        ShowLevelUpPopup();
    }

    private void JackpotWofControllerOnJackpotClosedEvent()
    {
        _gameController.JackpotWofController.JackpotClosedEvent -= JackpotWofControllerOnJackpotClosedEvent;
        // After the wheel closes, the popup shows only if no counted splash wait is still pending.
        if (_splashRegisterCount == 0)
        {
            ShowLevelUpPopup();
        }
    }

    private void MiniGameFinish()
    {
        _gameController.CurrentSceneSlotGame.MiniGame.MiniGameFinish -= MiniGameFinish;
        // Registration here is forced and has no delay, so the counted bonus-game wait ends at the
        // next AllSplashesEnd.
        RegisterToSplashEnd(true, 0);
    }

    private void FreeSpinUiControllerOnFreeSpinEndForSplashController()
    {

        _gameController.FreeSpinUiController.FreeSpinEndForSplashController -= FreeSpinUiControllerOnFreeSpinEndForSplashController;
        RegisterToSplashEnd(true, 0);
    }

    private void SplashControllerOnAllSplashesEnd()
    {
        // Each registration is its own subscription, and each call removes one and decrements the
        // count. On a jackpot spin this handler never shows the popup, because that is left to the
        // wheel-closed handler.
        _gameController.SplashController.AllSplashesEnd -= SplashControllerOnAllSplashesEnd;
        _splashRegisterCount--;
        if (!_gameController.CurrentSceneSlotGame.SpinResult.Jackpot && _splashRegisterCount == 0)
        {
            ShowLevelUpPopup();
        }
    }

    private void RegisterToSplashEnd(bool forceRegisteration = false, float afterTime = 0.2f)
    {
        _gameController.DoAfterGivenTime(afterTime, () =>
        {
            // Runs after afterTime seconds; without forceRegisteration it subscribes only if a
            // splash is active at that moment.
            if (forceRegisteration || _gameController.SplashController.IsActive)
                _gameController.SplashController.AllSplashesEnd += SplashControllerOnAllSplashesEnd;
        });
    }

    /// <summary>
    /// Does nothing unless the latest GainXp crossed a level. The gift for reaching level i is read
    /// from entry i - 2, the cap of the level just left. Example: going from level 3 to 5 adds the
    /// gifts of entries 2 and 3, and compares maxBetIndex of entries 3 against 2 and 4 against 3.
    /// </summary>
    public void CalculateLevelUpCoinAmount()
    {
        if (!_isLevelUp)
        {
            return;
        }
        for (var i = _userOldLevel + 1; i <= _gameController.ActiveUser.Level; i++)
        {
            CoinAmount += GameInfo.LevelCaps[i - 2].giftCoinAmount;
            // A higher maxBetIndex means new bets up to a new top bet, which are added to the
            // temporary bet list from the machine's minimum on. The list is kept sorted.
            if (GameInfo.LevelCaps[i - 1].maxBetIndex > GameInfo.LevelCaps[i - 2].maxBetIndex)
            {
                _maxBetUnlocked = true;
                _maxBet = _gameController.BetTableInfo[GameInfo.LevelCaps[i - 1].maxBetIndex];
                // Bets start just past the old top index but never below the machine's minBet
                // index. Example: an old index of 4, a new index of 6 and a minBet of 2 add table
                // entries 5 and 6.
                for (var b = Math.Max(GameInfo.LevelCaps[i - 2].maxBetIndex + 1, _gameController.CurrentSlotMachineDTO.minBet); b <= GameInfo.LevelCaps[i - 1].maxBetIndex; b++)
                    SceneSlotGame.Instance.Slot.TempBetList.Add(_gameController.BetTableInfo[b]);
                SceneSlotGame.Instance.Slot.TempBetList.Sort();
            }
        }
    }

    private void ShowLevelUpPopup(bool shouldShowSlotUnlocked = true)
    {
        // When the level-up popup closes, a slot-unlock popup is queued if a slot was unlocked;
        // closing that popup stops the effect audio.
        Nav.Popup.Register(new LevelUpParams { NewLevel = _gameController.ActiveUser.Level, CoinAmount = CoinAmount, IsMaxBetWillShown = _maxBetUnlocked, MaxBet = _maxBet, CloseCallback = status =>
        {
            var slotItemInfo = CheckSlotMachineUnlock();
            if (slotItemInfo != null)
            {
                Nav.Popup.Register(new SlotMachineUnlockParams { SlotId = slotItemInfo.Id, SlotName = slotItemInfo.Name, InLobby = _gameController.InLobby, CloseCallback = status2 =>
                {
                    AudioController.Instance.StopAudioClip(AudioClipType.Effect, false, 1f);
                } });
            }
        } });
        // Clearing these after registering means the coins and max bet from these levels show only
        // once, and the next level-up starts from zero.
        CoinAmount = 0;
        _maxBet = 0;
        _maxBetUnlocked = false;
    }

    /// <summary>
    /// Scans every package and every slot for a ready slot whose RequiredLevel is one of the gained
    /// levels. A later match overwrites an earlier one, so the last match in package order is
    /// returned and sent through SlotUnlocked. Returns null for Ruby rank and above.
    /// </summary>
    public SlotItemInfo CheckSlotMachineUnlock()
    {
        SlotItemInfo slotItemInfo = null;
        // Players at Ruby rank or above never get a slot-unlock popup.
        if (_gameController.ActiveUser.Rank >= Ranks.Ruby)
        {
            return null;
        }
        for (int i = 0; i < LobbyController.Instance.SlotPackageInfos.Count; i++)
        {
            SlotPackageInfo slotPackageInfo = LobbyController.Instance.SlotPackageInfos[i];
            for (int j = 0; j < slotPackageInfo.SlotItemInfos.Length; j++)
            {
                for (int k = _userOldLevel + 1; k <= _gameController.ActiveUser.Level; k++)
                {
                    if (!slotPackageInfo.SlotItemInfos[j].IsReady || slotPackageInfo.SlotItemInfos[j].RequiredLevel != k) continue;
                    UnlockedSlotId = slotPackageInfo.SlotItemInfos[j].Id;
                    slotItemInfo = slotPackageInfo.SlotItemInfos[j];
                }
            }
        }

        if (slotItemInfo != null && SlotUnlocked != null)
            SlotUnlocked(slotItemInfo);
        return slotItemInfo;
    }

}
