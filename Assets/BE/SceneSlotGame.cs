/*
 * Runs one slot machine scene: turns button, auto-spin and swipe input into spins on the Slot,
 * then reacts to each spin end by counting up the win, queuing splashes and opening the double
 * game, free-spin panel or mini-game. Awake subscribes to splash, stop, mini-game and double-game
 * events, and Start picks a line and bet from saved prefs or the player's budget. Spin sets
 * _isSpinned and OnSpinEnd clears it, so result splashes appear once for each spin this scene
 * started. Auto spins and free spins loop through AutoSpinCycle, which waits for overlays to close
 * before calling Spin again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNumber;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.View.SlotGameUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BE
{

    public class SceneSlotGame : MonoBehaviour
    {
        public SlotGame Slot;
        public MiniGameController MiniGame;
        /// <summary>
        /// Set in Awake, so the most recently awakened scene replaces any earlier one.
        /// </summary>
        public static SceneSlotGame Instance = null;
        public SlotMachineAudios SlotMachineAudios;
        public JackpotDataDTO JackpotData;

        public static int UiState;

        /// <summary>
        /// Spins still to run after the current one; AutoSpinCycle lowers it outside free spins and
        /// CancelAutoSpin zeroes it.
        /// </summary>
        public int AutoSpinLeft;

        /// <summary>
        /// Panel now on screen, either the bottom panel or the free-spin panel; ShowFreeSpin,
        /// HideFreeSpin and the mini-game methods hide, show or swap it.
        /// </summary>
        private IUserInterface _activeGameUI;
        /// <summary>
        /// Free-spin-end and jackpot splashes held back while a bonus game runs; HideMiniGame shows
        /// them and clears these flags.
        /// </summary>
        private bool _showFreeSpinAfterBonus = false;
        private bool _showJackpotAfterBonus = false;

        #region Ui Panels

        private SplashController _splashController;
        /// <summary>
        /// Kept so Spin can stop a pending delayed splash hide.
        /// </summary>
        private IEnumerator _splashHideRoutine;
        private FreeSpinUIController _freeSpinUiController;

        #endregion

        /// <summary>
        /// Only changes the auto-spin label; AutoSpinLeft still falls by one per spin either way.
        /// </summary>
        private bool _isAutoSpinInfinite;
        /// <summary>
        /// True from Spin until the next OnSpinEnd, marking a result this scene asked for so
        /// StartShowResult runs once for it.
        /// </summary>
        private bool _isSpinned;

        /// <summary>
        /// Animated win counter bound to the bottom panel's win text and advanced each frame by
        /// Update.
        /// </summary>
        public PanNumber Win { get; set; }

        /// <summary>
        /// These getters look up GameController.Instance on every access rather than caching it.
        /// </summary>
        private GameController _gameController { get { return GameController.Instance; } }
        private BottomPanelController _bottomPanelController { get { return _gameController.BottomPanelController; } }
        private TopPanelController _topPanelController { get { return _gameController.TopPanelController; } }

        private readonly PanLog _log = new PanLog("SceneSlotGame", DebugLevels.Log);

        /// <summary>
        /// Arguments are the bonus win in coins and the slot machine id.
        /// </summary>
        public static event Action<long, int> MiniGameHidden;
        public static event Action MiniGameShown;
        public static event Action<long> TotalBetIsChangedEvent;

        /// <summary>
        /// Reads the bottom panel through GameController.Instance, so the game controller must
        /// exist before this scene awakes.
        /// </summary>
        private void Awake()
        {
            Win = new PanNumber(_bottomPanelController.WinText);
            Instance = this;
            _splashController = _gameController.SplashController;
            _freeSpinUiController = _gameController.FreeSpinUiController;


            _splashController.AllSplashesEnd += SplashControllerOnAllSplashesEnd;
            Slot.SpinController.StopEnabled += SlotOnStopEnabled;
            MiniGame.MiniGameFinish += OnMiniGameFinish;
            _gameController.DoubleGame.DoubleGameHide += InstanceOnDoubleGameHide;
        }

        void OnEnable()
        {
            SlotMachineAudios = GetComponent<SlotMachineAudios>();
            StartCoroutine(CheckInternetConnectionCoroutine());

            // Line buttons are shown only when the machine offers more than one line choice.
            bool chooseLineButtonsActive = Slot.SlotMachine.LineTable.Count > 1;
            _bottomPanelController.IncLineButton.gameObject.SetActive(chooseLineButtonsActive);
            _bottomPanelController.RedLineButton.gameObject.SetActive(chooseLineButtonsActive);
        }

        void OnDisable()
        {
            ResetUI();
            StopCoroutine(CheckInternetConnectionCoroutine());
        }

        void Start()
        {
            int[] chosenLineAndBet;
            // Default line and bet sized to afford about five spins; saved prefs for this machine
            // id take precedence, so the default only applies when nothing is saved.
            ChooseBestSuitableLineAndBet(5, false, out chosenLineAndBet);

            int line = PlayerPrefs.GetInt("S_" + Slot.SlotMachine.Id + "_Line", chosenLineAndBet[0]);
            int bet = PlayerPrefs.GetInt("S_" + Slot.SlotMachine.Id + "_Bet", chosenLineAndBet[1]);
            Slot.LineSet(line);
            Slot.BetSet(bet);

            Win.ChangeTo(0);

            _gameController.RegisterSlotScene(this);

            JackpotData = GameController.Instance.JackpotController.GetJackpotData(this.Slot.SlotMachine.Id);

            UpdateUI();

            // UpdateUI above runs before the bottom panel is recorded as the active UI.
            _activeGameUI = _gameController.BottomPanelController;
        }

        void Update()
        {
            Win.Update();
        }

        /// <summary>
        /// Tries to fit preferredSpinCount spins into the budget, then one fewer each pass, up to
        /// five passes, stopping once a bet fits. Example: budget 1000 and preferredSpinCount 5 try
        /// per-spin budgets 200, 250, 333, 500 and 1000 in turn. Returns false with indices {0, 0}
        /// when even the cheapest spin fits none of them.
        /// </summary>
        public bool ChooseBestSuitableLineAndBet(int preferredSpinCount, bool setBetAndLine, out int[] chosenLineAndBet, int maxBet = -1)
        {
            chosenLineAndBet = new int[2];
            int tempSpinCount = 0;
            bool suitableBetIsFound = false;

            while (!suitableBetIsFound && tempSpinCount < 5)
            {
                // With preferredSpinCount 5 the divisor runs 5, 4, 3, 2, 1; a value below 5
                // reaches zero within five passes and throws on the integer division if no bet was
                // found first.
                long maxSpinBudget = _gameController.ActiveUser.Budget / (preferredSpinCount - tempSpinCount);
                // -1 means no cap; otherwise the per-spin budget never exceeds maxBet.
                if (maxBet != -1 && maxBet < maxSpinBudget) maxSpinBudget = maxBet;
                suitableBetIsFound = FindHighestLineAndBetForGivenBudget(maxSpinBudget, out chosenLineAndBet);
                tempSpinCount++;
            }

            if (setBetAndLine)
            {
                Slot.LineSet(chosenLineAndBet[0]);
                Slot.BetSet(chosenLineAndBet[1]);
            }

            return suitableBetIsFound;
        }

        private bool FindHighestLineAndBetForGivenBudget(long budget, out int[] chosenLineAndBet)
        {
            List<int> machineBetTable = _gameController.LevelController.GetCurrentTempBetList();
            List<int> machineLineTable = Slot.SlotMachine.LineTable;
            int slotMachineMinBet = _gameController.CurrentSlotMachineDTO.minBet;

            // A budget exactly equal to the cheapest spin passes this check, but the strict
            // comparisons below then match nothing, so it returns {0, 0} with true.
            if (budget < machineBetTable[0] * machineLineTable[0])
            {
                // When even the cheapest spin is too costly, the lowest line and bet are
                // returned.
                chosenLineAndBet = new int[] { 0, 0 };
                return false;
            }

            int lineWeNeed = 0;
            for (int i = 0; i < machineLineTable.Count; i++)
            {
                // Line counts above 50 are never chosen, whatever the budget.
                if (machineLineTable[i] <= 50 && machineLineTable[i] * machineBetTable[0] < budget)
                    lineWeNeed = i;
            }

            int betWeNeed = 0;
            for (int i = 0; i <= _gameController.LevelController.GetCurrentTempBetList().Count - 1; i++)
            {
                // Bet cost is checked against the line count chosen above, so a higher line choice
                // lowers the affordable bet.
                if (machineBetTable[i] * machineLineTable[lineWeNeed] < budget)
                    betWeNeed = i;
            }

            chosenLineAndBet = new int[] { lineWeNeed, betWeNeed };
            return true;
        }

        /// <summary>
        /// Polls reachability once a second for as long as it runs.
        /// </summary>
        private IEnumerator CheckInternetConnectionCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                CheckInternetConnection();
            }
        }
        private void CheckInternetConnection()
        {
            // The overlay is shown only while hidden, so a lasting outage does not re-show it
            // every second.
            if (Application.internetReachability == NetworkReachability.NotReachable
                && !GameController.Instance.NoInternetOverlay.gameObject.activeInHierarchy
                && _gameController.IsInGame)
            {
                GameController.Instance.NoInternetOverlay.Show();
            }
        }

        #region Button Handlers
        /// <summary>
        /// A manual spin also ends any auto-spin run, so it spins exactly once.
        /// </summary>
        public void OnButtonSpin()
        {
            Slot.HideAllLines();
            CancelAutoSpin();
            Spin();
        }

        public void OnButtonStop()
        {
            CancelAutoSpin();
            Slot.StopSpin();
        }

        public void OnButtonMaxBet()
        {
            BEUtil.instance.SoundPlay(0);
            Slot.HideAllLines();
            Slot.StopShowWinsCoroutine();
            Slot.HideWinsParticles();
            // Line and bet are set 0.15 seconds later; CancelAutoSpin and UpdateUI below run
            // first, and the delayed selects refresh the UI again with the last line and last bet
            // index.
            GameController.Instance.DoAfterGivenTime(0.15f, () =>
            {
                OnButtonSelectLine(Slot.SlotMachine.LineTable.Count - 1);
                OnButtonBetSelect(_gameController.LevelController.GetCurrentTempBetList().Count - 1);
            });
            CancelAutoSpin();
            UpdateUI();
        }

        public void OnButtonLinesInc()
        {
            Slot.HideAllLines();
            Slot.StopShowWinsCoroutine();
            Slot.HideWinsParticles();

            BEUtil.instance.SoundPlay(0);
            Slot.IsWonLinesShown = true;

            // Steps the line value by one; LineSet decides how out-of-range values are handled,
            // and the result is saved to prefs right after.
            Slot.LineSet(Slot.Line + 1);
            SaveLineSetting();
            CancelAutoSpin();

            UpdateUI();
        }

        public void OnButtonSelectLine(int lineCount)
        {
            BEUtil.instance.SoundPlay(0);
            Slot.IsWonLinesShown = true;

            Slot.LineSet(lineCount);
            SaveLineSetting();
            CancelAutoSpin();

            UpdateUI();
        }

        public void OnButtonLinesDec()
        {
            Slot.HideAllLines();
            Slot.StopShowWinsCoroutine();
            Slot.HideWinsParticles();

            BEUtil.instance.SoundPlay(0);
            Slot.IsWonLinesShown = true;

            Slot.LineSet(Slot.Line - 1);
            SaveLineSetting();
            CancelAutoSpin();

            UpdateUI();
        }

        /// <summary>
        /// Unlike the line buttons, bet changes leave shown win lines and particles in place.
        /// </summary>
        public void OnButtonBetInc()
        {
            BEUtil.instance.SoundPlay(0);

            Slot.BetSet(Slot.Bet + 1);
            SaveBetSetting();
            CancelAutoSpin();

            UpdateUI();
        }

        public void OnButtonBetDec()
        {
            BEUtil.instance.SoundPlay(0);

            Slot.BetSet(Slot.Bet - 1);
            SaveBetSetting();
            CancelAutoSpin();

            UpdateUI();
        }

        public void OnButtonBetSelect(int bet)
        {
            CancelAutoSpin();
            BEUtil.instance.SoundPlay(0);
            Slot.BetSet(bet);
            SaveBetSetting();
            UpdateUI();
        }

        /// <summary>
        /// The whole current spin win is the double-game stake; the outcome comes back through
        /// OnDoubleGameEnd.
        /// </summary>
        public void OnButtonDouble()
        {
            Slot.InDoubleGame = true;
            BEUtil.instance.SoundPlay(0);
            _gameController.DoubleGame.Show(Slot.TotalSpinWin);

            Win.ChangeTo(Slot.TotalSpinWin);
            _bottomPanelController.ShowGoodLuck(false);
        }

        #endregion

        #region Spin-Reel
        /// <summary>
        /// Asks the spin controller to spin and updates the UI by return code: Ok locks the
        /// controls, NoGold opens the store and unlocks them, InSpin only logs.
        /// </summary>
        private void Spin()
        {
            BEUtil.instance.SoundPlay(0);
            SlotReturnCode result = Slot.SpinController.Spin();
            // Set whatever the return code, so the next OnSpinEnd is treated as this scene's
            // result.
            _isSpinned = true;

            if (result == SlotReturnCode.Ok)
            {
                ButtonEnable(false);

                // Stop stays disabled until the spin controller raises StopEnabled, handled by
                // SlotOnStopEnabled.
                _bottomPanelController.StopButton.interactable = false;
                _bottomPanelController.GambleButton.gameObject.SetActive(false);
                Win.ChangeTo(0);
                Win.ClearAllAnimations();
                _bottomPanelController.ShowGoodLuck(true);

                UpdateUI();

                _freeSpinUiController.UpdateFreeSpinLeft(Slot.FreeSpinTotalCount);
            }
            else
            {
                if (result == SlotReturnCode.InSpin)
                {
                    _log.Error("Slot is in spin now.", string.Empty);
                }
                else if (result == SlotReturnCode.NoGold)
                {
                    GameController.Instance.PaymentSceneController.OpenStore(PaymentPlace.InGame);
                    _bottomPanelController.InfoText.gameObject.SetActive(false);
                    ButtonEnable(true);
                }
            }

            // Runs for every return code: a pending delayed splash hide and the win display of the
            // previous spin are stopped.
            if (_splashHideRoutine != null) StopCoroutine(_splashHideRoutine);
            Slot.StopShowWinsCoroutine();

            if (Slot.InResult) Slot.HideWins();
            if (Slot.InSplashShow) Slot.InSplashShow = false;
        }

        /// <summary>
        /// Queues splashes in a fixed order: five-in-row, big win, free spins awarded, then either
        /// bonus start or free-spin end and jackpot.
        /// </summary>
        public void StartShowResult(SpinResult spinResult)
        {
            if (spinResult.FiveInRow)
            {
                _splashController.Show(SplashType.FiveInRow);
            }

            if (spinResult.BigWin)
            {
                _splashController.Show(SplashType.WinSplash, spinResult.Win, spinResult);
            }

            if (spinResult.FreeSpin > 0)
            {
                _splashController.Show(SplashType.FreeSpin, spinResult.FreeSpin);
            }

            // During a bonus, free-spin-end and jackpot splashes are only flagged here and shown
            // by HideMiniGame after the mini-game closes.
            if (spinResult.BonusGame)
            {
                if (spinResult.FreeSpinEnd)
                {
                    _showFreeSpinAfterBonus = true;
                }
                if (spinResult.Jackpot)
                {
                    _showJackpotAfterBonus = true;
                }
                _splashController.Show(SplashType.BonusGameStart);
            }
            else
            {
                if (spinResult.FreeSpinEnd)
                {
                    _splashController.Show(SplashType.FreeSpinEnd, Slot.FreeSpinTotalWins);
                }
                if (spinResult.Jackpot)
                {
                    _splashController.Show(SplashType.Jackpot);
                }

                // With nothing queued the splash controller would never raise AllSplashesEnd, so
                // the handler is called directly to start showing wins.
                if (_splashController.GetSplashQueueCount() == 0)
                {
                    SplashControllerOnAllSplashesEnd();
                }
            }
        }
        public void OnReelStop(int value)
        {
            BEUtil.instance.SoundPlay(2);
        }

        public SpinResult SpinResult { get; set; }

        /// <summary>
        /// Handles a finished spin: stores the result, animates the win, then decides whether to
        /// open the mini-game, unlock controls, continue auto or free spins, or close the free-spin
        /// panel.
        /// </summary>
        public void OnSpinEnd(SpinResult spinResult)
        {
            SpinResult = spinResult;
            UpdateUI();

            if (Slot.TotalSpinWin > 0)
            {
                LobbyController.Instance.WinCounter++;
                if (spinResult.BigWin || (spinResult.FiveInRow && spinResult.BigWin))
                {
                    Win.IncreaseTime = 1;
                    _gameController.SplashController.ShowWinAfterAllSplashesEnd += SplashControllerOnShowWinAfterAllSplashesEnd;
                }
                else
                {
                    // Count-up time grows with the win-to-bet ratio, capped at 10: win 300 on
                    // total bet 100 gives 6, win 1000 gives 20, capped to 10.
                    Win.IncreaseTime = Mathf.Min(Slot.TotalSpinWin / (float)Slot.TotalBet * 2, 10);
                    _bottomPanelController.ShowGoodLuck(false);
                }

                Win.ChangeTo(Slot.TotalSpinWin);
            }

            // The gamble button appears only for a positive win outside a bonus game.
            _bottomPanelController.GambleButton.gameObject.SetActive(Slot.TotalSpinWin > 0.001f && !Slot.InBonusGame);

            if (Slot.InBonusGame)
            {
                // MiniGameWaitForSplashesEnd unsubscribes itself, so the mini-game opens once
                // after the bonus splashes finish.
                _gameController.SplashController.AllSplashesEnd += MiniGameWaitForSplashesEnd;
                _gameController.SplashController.ShowWinAfterAllSplashesEnd += SplashControllerOnShowWinAfterAllSplashesEnd;
            }
            else if (Slot.InFreeSpin == false && AutoSpinLeft <= 0)
            {
                ButtonEnable(true);
            }

            // Continues the loop while auto spins or free spins remain.
            if (AutoSpinLeft > 0 || Slot.FreeSpinTotalCount > 0) StartAutoSpin();

            if (spinResult.FreeSpin > 0)
                ShowFreeSpin();

            if (spinResult.FreeSpinEnd)
            {
                _gameController.SplashController.ShowWinAfterAllSplashesEnd += SplashControllerOnShowWinAfterAllSplashesEnd;
                Win.ChangeTo(Slot.FreeSpinTotalWins);
                // Started by name; it waits for any bonus game to end before restoring the bottom
                // panel.
                StartCoroutine("HideFreeSpin");
            }


            // Results reaching here without a preceding Spin call from this scene show no
            // splashes.
            if (_isSpinned) // if this is a pure result
                StartShowResult(spinResult);
            _isSpinned = false;

            _freeSpinUiController.UpdateFreeSpinLeft(Slot.FreeSpinTotalCount);

        }

        public void SplashControllerOnShowWinAfterAllSplashesEnd(bool isWinShown)
        {
            // The good-luck text is shown when the win counter is not.
            _bottomPanelController.ShowGoodLuck(!isWinShown);
        }

        private void MiniGameWaitForSplashesEnd()
        {
            _gameController.SplashController.AllSplashesEnd -= MiniGameWaitForSplashesEnd;
            ShowMiniGame();
        }

        void SplashControllerOnAllSplashesEnd()
        {
            if (Slot != null)
            {
                Slot.StartShowWinsCoroutine(false);
            }
        }

        /// <summary>
        /// While the mini-game is open, any win or line display the slot starts is hidden at once;
        /// subscribed in ShowMiniGame and removed in HideMiniGame.
        /// </summary>
        private void LinesShownEvent()
        {
            GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
            GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
        }

        private void SlotOnStopEnabled()
        {
            _bottomPanelController.StopButton.interactable = true;
        }
        #endregion

        #region Double Game

        /// <summary>
        /// Adds the signed double-game result to both budget and spin win, so a loss lowers them;
        /// the gamble button is then hidden, allowing one double per win.
        /// </summary>
        public void OnDoubleGameEnd(long delta)
        {
            Slot.Budget += delta;
            Slot.TotalSpinWin += delta;

            Win.ChangeTo(Slot.TotalSpinWin);

            _bottomPanelController.GambleButton.gameObject.SetActive(false);

            Slot.InDoubleGame = false;
            _bottomPanelController.ShowGoodLuck(false);
        }

        private void InstanceOnDoubleGameHide()
        {
        }

        #endregion

        #region Free Spin

        /// <summary>
        /// Makes the free-spin panel active; it is shown, and its total win reset, only when not
        /// already visible, so free spins awarded during free spins keep the running total.
        /// </summary>
        private void ShowFreeSpin()
        {
            if (_activeGameUI != _freeSpinUiController)
            {
                _activeGameUI.Hide();
            }
            _activeGameUI = _freeSpinUiController;


            if (!_freeSpinUiController.gameObject.activeInHierarchy)
            {
                _freeSpinUiController.ResetTotalWin = true;
                Slot.HideWins();
                _freeSpinUiController.Show();
            }
        }

        /// <summary>
        /// Rebuilds the panel's total-win counter on its text before swapping back to the bottom
        /// panel.
        /// </summary>
        private IEnumerator HideFreeSpin()
        {
            yield return new WaitWhile(() => Slot.InBonusGame);
            _freeSpinUiController.Hide();
            _freeSpinUiController.TotalWinPanNumber = new PanNumber(_freeSpinUiController.FreeSpinWinText);
            _activeGameUI = _gameController.BottomPanelController;
            _activeGameUI.Show();
        }

        #endregion

        public IEnumerator SlotSplashHide(int value, float fDelay)
        {
            if (fDelay > 0.01f) yield return new WaitForSeconds(fDelay);

            Slot.InSplashShow = false;
        }

        /// <summary>
        /// Clears the slot's splash flag 0.5 seconds later, keeping the routine so Spin can stop
        /// it.
        /// </summary>
        public void OnSplashHide(int value)
        {
            if (Slot.InSplashShow)
            {
                _splashHideRoutine = SlotSplashHide(value, 0.5f);
                StartCoroutine(_splashHideRoutine);
            }
        }

        #region AutoSpin

        /// <summary>
        /// The click itself spins once, so count 10 leaves AutoSpinLeft 9 and the label reads "Auto
        /// Spin: 9"; a count above 100 shows "Infinite" but still counts down from count − 1.
        /// </summary>
        public void OnAutoSpinClicked(int count)
        {
            AutoSpinLeft = count - 1;

            BEUtil.instance.SoundPlay(0);

            _bottomPanelController.InfoText.gameObject.SetActive(true);
            _isAutoSpinInfinite = count > 100;
            _bottomPanelController.InfoText.text = count > 100 ? "Auto Spin: Infinite" : "Auto Spin: " + (count - 1);
            Spin();
        }

        private void StartAutoSpin()
        {
            StartCoroutine("AutoSpinCycle");
        }

        /// <summary>
        /// Waits 1.7 seconds after a win (3 more if a splash is up) or 0.5 seconds otherwise, then
        /// until no splash, jackpot wheel, popup, bonus game, double game or store is open, then
        /// spins.
        /// </summary>
        IEnumerator AutoSpinCycle()
        {
            if (Slot.TotalSpinWin > 0)
            {
                yield return new WaitForSeconds(1.7f);
                if (_splashController.IsActive)
                    yield return new WaitForSeconds(3f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitUntil(() => !_splashController.IsActive &&
            !_gameController.JackpotWofController.IsActive &&
            Nav.Popup.ActivePopupView == null &&
            !Slot.InBonusGame &&
            !_gameController.DoubleGame.gameObject.activeInHierarchy &&
            !_gameController.PaymentSceneController.IsOpened
            );

            // Popups are checked again after the frame ends, so one opened during this frame still
            // holds the spin.
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => Nav.Popup.ActivePopupView == null);

            // Free spins do not use up auto spins.
            if (Slot.InFreeSpin == false)
            {
                AutoSpinLeft--;
            }

            if (AutoSpinLeft > 0)
            {
                if (_isAutoSpinInfinite)
                {
                    _bottomPanelController.InfoText.text = "Auto Spin: Infinite";
                }
                else
                {
                    _bottomPanelController.InfoText.text = "Auto Spin: " + AutoSpinLeft;
                }
            }
            else
            {
                _bottomPanelController.InfoText.gameObject.SetActive(false);
            }
            // Spins even when the counter has just reached zero: AutoSpinLeft 1 becomes 0, the
            // label hides and this last spin runs, after which OnSpinEnd no longer restarts the
            // cycle.
            Spin();
        }

        private void CancelAutoSpin()
        {
            _bottomPanelController.InfoText.gameObject.SetActive(false);
            AutoSpinLeft = 0;
            // Stopping by name works because AutoSpinCycle is always started by name.
            StopCoroutine("AutoSpinCycle");
        }

        #endregion

        #region MiniGame

        /// <summary>
        /// Hides the active panel, remembering when it was the free-spin panel, starts the
        /// mini-game and raises MiniGameShown.
        /// </summary>
        private void ShowMiniGame()
        {
            Slot.LinesShownEvent += LinesShownEvent;
            _activeGameUI.Hide();

            if (_freeSpinUiController != null && _activeGameUI == _freeSpinUiController)
                _freeSpinUiController.HidedByMiniGame = true;

            MiniGame.StartMiniGame();
            if (MiniGameShown != null) MiniGameShown();
        }

        /// <summary>
        /// After a 2-second pause, pays the bonus as BonusGameWin times RealBet (15 × 200 = 3000),
        /// restores the active panel, unlocks controls, shows the end and held-back splashes,
        /// raises MiniGameHidden and hides the mini-game.
        /// </summary>
        private IEnumerator HideMiniGame()
        {
            yield return new WaitForSeconds(2f);
            Slot.LinesShownEvent -= LinesShownEvent;

            long realBonusGameWin = Slot.BonusGameWin * Slot.RealBet;

            if (_activeGameUI == _freeSpinUiController)
                _freeSpinUiController.ResetTotalWin = false;

            _activeGameUI.Show();
            ButtonEnable(true);

            Slot.Budget += realBonusGameWin;
            // The bonus always goes to the budget but joins the spin win only outside free spins.
            if (!GameController.Instance.CurrentSceneSlotGame.Slot.InFreeSpin)
            {
                Slot.TotalSpinWin += realBonusGameWin;
                Win.ChangeTo(Slot.TotalSpinWin);
            }

            // The bonus-end splash and the gamble button come only when the bonus paid
            // something; the held-back splashes, the MiniGameHidden event and hiding the
            // mini-game always follow.
            if (realBonusGameWin > 0)
            {
                _splashController.Show(SplashType.BonusGameEnd, realBonusGameWin);
                _bottomPanelController.GambleButton.gameObject.SetActive(true);
            }

            if (_showFreeSpinAfterBonus)
            {
                _showFreeSpinAfterBonus = false;
                _splashController.Show(SplashType.FreeSpinEnd, Slot.FreeSpinTotalWins);
            }

            if (_showJackpotAfterBonus)
            {
                _showJackpotAfterBonus = false;
                _splashController.Show(SplashType.Jackpot);
            }

            if (MiniGameHidden != null)
                MiniGameHidden(realBonusGameWin, Slot.SlotMachine.Id);

            MiniGame.HideMiniGame();

            if (_isLinesHidedByMiniGame)
            {
                GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
                _isLinesHidedByMiniGame = false;
            }
        }

        #endregion

        /// <summary>
        /// Runs HideMiniGame through the shared CoroutineController instead of this component's
        /// StartCoroutine.
        /// </summary>
        private void OnMiniGameFinish()
        {
            CoroutineController.Instance.StartChildCoroutine(HideMiniGame());
        }

        #region UI Script
        /// <summary>
        /// Returns early when the bottom panel has no line text; otherwise refreshes line, bet and
        /// total bet, hides bet arrows when only one bet exists, and raises TotalBetIsChangedEvent
        /// with the total bet.
        /// </summary>
        public void UpdateUI()
        {
            if (_bottomPanelController.LineText == null)
            {
                return;
            }

            _bottomPanelController.LineText.text = Slot.RealLine.ToString();
            _bottomPanelController.BetText.text = SlotExtraUtils.MinifyLong(Slot.RealBet);
            _bottomPanelController.TotalBetText.text = SlotExtraUtils.MinifyLong(Slot.TotalBet);

            _bottomPanelController.RedBetButton.gameObject.SetActive(Slot.TempBetList.Count != 1);
            _bottomPanelController.IncBetButton.gameObject.SetActive(Slot.TempBetList.Count != 1);

            if (TotalBetIsChangedEvent != null) TotalBetIsChangedEvent(Slot.TotalBet);
        }

        /// <summary>
        /// Run on disable: hides the auto-spin label, unlocks the controls, hides the gamble button
        /// and the in-game jackpot panel.
        /// </summary>
        private void ResetUI()
        {
            _bottomPanelController.InfoText.gameObject.SetActive(false);
            _isAutoSpinInfinite = false;
            ButtonEnable(true);
            _gameController.BottomPanelController.GambleButton.gameObject.SetActive(false);

            GameController.Instance.JackpotController.JackpotInGame.HideJackpotPanel(true, 0.3f);
        }

        /// <summary>
        /// Locks or unlocks every spin-related control together, and swiping with them through
        /// _canSwipe.
        /// </summary>
        public void ButtonEnable(bool bEnable)
        {
            _topPanelController.SetTopMenuButtonsInteractabilities(bEnable);
            // Gamble stays locked while auto spins remain, even when enabling.
            _bottomPanelController.GambleButton.GetComponentInChildren<Button>().interactable = bEnable && !(AutoSpinLeft > 0);

            _bottomPanelController.IncBetButton.interactable = bEnable;
            _bottomPanelController.RedBetButton.interactable = bEnable;

            _bottomPanelController.IncLineButton.interactable = bEnable;
            _bottomPanelController.RedLineButton.interactable = bEnable;

            _bottomPanelController.MaxBetButton.interactable = bEnable;

            _bottomPanelController.DailyQuestPopupButton.interactable = bEnable;

            _bottomPanelController.SpinButton.interactable = bEnable;
            // Turning off raycasts stops the spin image from catching clicks while locked.
            _bottomPanelController.SpinButton.GetComponent<Image>().raycastTarget = bEnable;

            _canSwipe = bEnable;
        }

        private void SaveBetSetting()
        {
            // Stores the value passed to BetSet; Start reads it back under the same
            // machine-specific key.
            PlayerPrefs.SetInt("S_" + Slot.SlotMachine.Id + "_Bet", Slot.Bet);
        }

        private void SaveLineSetting()
        {
            PlayerPrefs.SetInt("S_" + Slot.SlotMachine.Id + "_Line", Slot.Line);
        }
        #endregion

        #region Swipe

        /// <summary>
        /// Vertical drag length, in screen pixels, needed to count as a spin swipe.
        /// </summary>
        public float MinimumSwipeDistance = 100f;
        private bool _canSwipe = true;
        private bool _isLinesHidedByMiniGame = false;

        private Vector2 _startPos;
        private Vector2 _endPos;

        public void OnBeginDrag(BaseEventData eventData)
        {
            if (!_canSwipe) return;
            _startPos = _endPos = Vector3.zero;
            _startPos = Input.mousePosition;
        }

        public void OnEndDrag(BaseEventData eventData)
        {
            if (!_canSwipe) return;
            _endPos = Input.mousePosition;

            // Only vertical travel counts: a drag from y 300 to y 450 moves 150, above the default
            // 100, and spins.
            if (Math.Abs((_endPos - _startPos).y) > MinimumSwipeDistance)
            {
                // The info text is shown during auto spins, so a swipe then does nothing.
                if (GameController.Instance.BottomPanelController.InfoText.gameObject.activeInHierarchy) return;
                GameController.Instance.BottomPanelController.OnButtonSpin();
            }
        }

        #endregion
    }
}
