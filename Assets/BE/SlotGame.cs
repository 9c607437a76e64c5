/*
 * Runs one slot machine scene: it wires the symbol prefabs, builds the bet list and one hidden
 * line renderer per payline, and then shows and hides winning lines after each spin. Awake binds
 * prefabs to the current machine's symbols and subscribes to popup events. Start builds the sorted
 * bet amounts, scales the spin tuning values, picks bet index 0, fills the reels with random
 * symbols and places the line renderers at the symbols' current positions. After a spin, the
 * ShowWins coroutine cycles through Wins, and frames are drawn by ShowFramesCoroutine. Popups and
 * splashes hide that display and restart it on close, sharing the flags AllLinesSet,
 * IsWonLinesShown and _isLinesClosed.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Assets.SlotPerfectKit.Scripts;
using BE;
using UnityEngine;

namespace BE
{
    [System.Serializable]
    public class SlotGame : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static GetSymbol and GetLineController read through it, so they only
        /// work once the live instance has run Awake.
        /// </summary>
        public static SlotGame Instance;

        readonly PanLog _log = new PanLog("SlotGame", DebugLevels.Log);
        /// <summary>
        /// Holds one renderer per SlotMachine.LineList entry, in the same order, so a win's Line
        /// index selects its renderer directly.
        /// </summary>
        private List<LineRenderer> _allLines;
        /// <summary>
        /// Set to true when ShowWins passes its bonus check, and cleared by HideWinsCoroutine when
        /// there were wins; the popup and splash handlers read it to decide whether to hide or
        /// restart the display.
        /// </summary>
        public bool AllLinesSet;
        GameController _gameController;
        SceneSlotGame _sceneSlotGame;
        LevelController _levelController;
        private GameObject lineParent;

        /// <summary>
        /// Only makes ShowWins wait a single frame before it proceeds; it does not prevent a second
        /// start.
        /// </summary>
        private bool _isShowWinsCoroutineWorking;
        /// <summary>
        /// Seconds each step of the win cycle stays on screen.
        /// </summary>
        private readonly float _winShowPeriod = 1.7f;

        // Contains all the information about the wins.
        public List<WinItem> Wins = new List<WinItem>();

        // Spin-related variables
        public float Acceleration = 3000.0f;
        public float BreakAcceleration = 700.0f;
        public float MarginSize = 25.0f;
        public float MinimumRotateDistance = 640.0f;
        public float MinimumRotateDistancePredict = 4000.0f;
        public List<UISGReel> Reels = new List<UISGReel>();
        public float SpeedMax = 2000.0f;
        public float SymbolSize = 160.0f;

        // Payline-related variables
        public Material LineMaterial;
        public int LineWidth = 10;
        public Transform LineParentTop;

        public GameObject prefMarker;

        // Animation variables
        public float DampingMultiplier = 1.2f;
        public float SpeedMaxMultipler = 2.25f;
        public float breakAccelerationMultiplier = 5.0f;
        public bool BlurEnabled = true;
        public IntEvent ReelStopCallback;

        public SlotMachine SlotMachine;

        public GameObject[] SymbolPrefabs;

        public GameObject ReelParticle;

        public System.Action LinesShownEvent;

        /// <summary>
        /// Bet
        /// </summary>
        public List<int> TempBetList = new List<int>();

        public AudioClip BonusReelStartAudioClip;

        public AudioClip BonusReelEndAudioClip;

        public long FreeSpinTotalWins { get; set; }
        public float SymbolSizePlusMargin { get; set; }
        /// <summary>
        /// Index into TempBetList, not an amount; RealBet holds the amount read at this index.
        /// </summary>
        public int Bet { get; private set; }
        public float DampingHeight { get; private set; }
        public int FreeSpinTotalCount { get; set; }
        public long TotalSpinWin { get; set; }
        public bool InBonusGame { get; set; }
        public bool InDoubleGame { get; set; }
        public bool InResult { get; set; }
        private bool InSpin { get; set; }
        public bool InSplashShow { get; set; }
        public bool IsWonLinesShown { get; set; }
        /// <summary>
        /// Index into SlotMachine.LineTable; RealLine holds the line count stored there.
        /// </summary>
        public int Line { get; private set; }
        public int RealLine { get; private set; }
        public int NewFreeSpinCount { get; set; }
        public long RealBet { get; private set; }
        public long TotalBet { get; private set; }

        public long BonusGameWin { get; set; }
        public long RealBonusGameWin { get; set; }
        
        public SpinController SpinController { get; set; }

        /// <summary>
        /// Nothing is cached: the getter asks GameController for gold each time, and the setter
        /// writes through with 1f and then notifies GoldChanged listeners.
        /// </summary>
        public long Budget
        {
            get { return _gameController.GetGold(); }
            set
            {
                _gameController.SetGold(value, 1f);
                if (GoldChanged != null)
                {
                    GoldChanged(value);
                }
            }
        }

        public bool InFreeSpin => FreeSpinTotalCount > 0;
        public event System.Action<string> ShownWinChanged;
        public event System.Action<long> GoldChanged;

        /// <summary>
        /// Prefabs are matched to symbols by position, so SymbolPrefabs needs at least as many
        /// entries as SymbolList, in the same order; a shorter array throws on indexing.
        /// </summary>
        void Awake()
        {
            Instance = this;
            _gameController = GameController.Instance;
            SpinController = new SpinController(this);
            
            // Symbol prefablarini atama.
            SlotMachine = _gameController.CurrentSlotMachine;
            for (int i = 0; i < SlotMachine.SymbolList.Count; i++)
            {
                SlotMachine.SymbolList[i].prfab = SymbolPrefabs[i];
            }

            // These handlers are removed again in OnDestroy.
            Nav.Popup.Opening += PopupOpening;
            Nav.Popup.Closed += PopupClosed;
        }

        void Start()
        {
            _sceneSlotGame = SceneSlotGame.Instance;

            _levelController = _gameController.LevelController;

            // The bet amounts come from BetTableInfo, from the machine's minBet index through the
            // level's max index inclusive; for example, min 2 and max 5 give four amounts. If min
            // is above max the loop adds nothing and only the max amount ends up in the list.
            // After sorting, index 0 is the smallest amount, which CheckCoinsAreEnoughForMinBet
            // relies on.
            var minBetIndex = _gameController.CurrentSlotMachineDTO.minBet;
            var maxBetIndex = _levelController.GetCurrentMaxBetIndex();
            TempBetList = new List<int>();
            for (int i = minBetIndex; i <= maxBetIndex; i++)
            {
                TempBetList.Add(_gameController.BetTableInfo[i]);
            }

            // Max bet elave olunmayibsa onu da elave et.
            if (!TempBetList.Contains(_gameController.BetTableInfo[maxBetIndex]))
            {
                TempBetList.Add(_gameController.BetTableInfo[maxBetIndex]);
            }

            // Siralayiriq bet list.
            TempBetList.Sort();

            SceneSlotGame.MiniGameHidden += SceneSlotGameOnMiniGameHidden;
            SplashController.IsSplashActive += SplashIsActiveEvent;

            // Writes the current gold back through the setter so GoldChanged subscribers receive
            // the starting value.
            Budget = _gameController.GetGold();

            // With the defaults, 160 + 25 gives 185, and 160 × 1.2 gives 192.
            SymbolSizePlusMargin = SymbolSize + MarginSize;
            DampingHeight = SymbolSize * DampingMultiplier;

            // The Inspector values are divided once here, so after Start they hold the scaled
            // values: SpeedMax 2000 becomes 2.0 and MinimumRotateDistance 640 becomes 2.56.
            SpeedMax = SpeedMax / 1000.0f;
            Acceleration = Acceleration / 1000.0f;
            BreakAcceleration = BreakAcceleration / 1000.0f;
            MinimumRotateDistance = MinimumRotateDistance / 250.0f;
            MinimumRotateDistancePredict = MinimumRotateDistancePredict / 250.0f;

            // RealLine is still 0 at this point, so TotalBet stays 0 until LineSet is called.
            BetSet(0);

            SetRandomSymbolToReel();

            // Line points are read from the symbols' world positions at this moment.
            SetAllLines();

            _gameController.RegisterSlotGame(this);

            _gameController.PayTableController.InitPayTable(SlotMachine.SymbolList);

            SpinController.SpinEnd += SpinControllerOnSpinEnd;

            // Jackpot-u dogruduyur.
            if (GameController.Instance.JackpotController.CheckIsJackpotActive(_sceneSlotGame.Slot.SlotMachine.Id))
            {
                // Only an active jackpot for this machine's id registers the popup; otherwise the
                // in-game jackpot panel is hidden over 0.3 seconds.
                JackpotParams popupParams = new JackpotParams()
                {
                    SlotId = _sceneSlotGame.Slot.SlotMachine.Id,
                    CurrentSlotMachine = _sceneSlotGame.Slot.SlotMachine
                };
                Nav.Popup.Register(popupParams);
            }
            else
            {
                GameController.Instance.JackpotController.JackpotInGame.HideJackpotPanel(true, 0.3f);
            }
        }

        /// <summary>
        /// Hides only when a win cycle is active, and records that in _isLinesClosed, so the end of
        /// a splash restarts the display only if this handler closed it. A splash that starts with
        /// no cycle running leaves both branches idle. All calls go through
        /// CurrentSceneSlotGame.Slot rather than this instance.
        /// </summary>
        void SplashIsActiveEvent(bool isSplashActive)
        {
            if (AllLinesSet && isSplashActive)
            {
                // Gosterilen mesaji xetyi ve xetleri gizlat
                GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
                GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();

                _isLinesClosed = true;
            }
            else if (_isLinesClosed && !isSplashActive)
            {
                // Kazanilan xetleri ve mesajlari gostər.
                GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(true);
                _isLinesClosed = false;
            }
        }

        /// <summary>
        /// The paid amount is the stored BonusGameWin times the bet amount; for example, 50 × 20
        /// gives 1000.
        /// </summary>
        void SceneSlotGameOnMiniGameHidden(long bonusWin, int slotId)
        {
            InBonusGame = false;
            RealBonusGameWin = BonusGameWin * RealBet;
        }
        
        /// <summary>
        /// Forwards only when Start found the scene instance.
        /// </summary>
        private void SpinControllerOnSpinEnd(SpinResult spinResult)
        {
            if (_sceneSlotGame != null)
            {
                _sceneSlotGame.OnSpinEnd(spinResult);
            }
        }

        /// <summary>
        /// Never ends by itself outside a bonus game. It runs until StopCoroutine("ShowWins"), which
        /// is why it is always started by name. Wins must not shrink while it runs, because size is
        /// read only once.
        /// </summary>
        public IEnumerator ShowWins()
        {
            // When the start flag is set, the coroutine waits one frame and then continues anyway.
            if (_isShowWinsCoroutineWorking)
            {
                yield return null;
            }

            // Raised before the bonus check, so listeners hear it even when the cycle exits for a
            // bonus game.
            if (LinesShownEvent != null)
            {
                LinesShownEvent();
            }

            if (InBonusGame)
            {
                yield break;
            }

            // step 0 shows all winning lines together; steps 1 to size then show one win each;
            // after the last one step returns to 0. With size 3 the order is all, 1, 2, 3, all,
            // and so on. With size 1 the combined phase is skipped and win 0 repeats alone.
            var size = Wins.Count;
            var step = 0;

            AllLinesSet = true;

            while (true)
            {
                // The combined phase clears the reward text, since no single win is being shown.
                if(step == 0 && size > 1)
                {
                    if (ShownWinChanged != null)
                    {
                        ShownWinChanged(string.Empty);     
                    }

                    for (int i = 0; i < Wins.Count; i++)
                    {
                        var line = _allLines[Wins[i].Line];
                        line.gameObject.SetActive(true);
                    }
                    
                    yield return new WaitForSeconds(_winShowPeriod);

                    // Sonra bütün xettləri təkrar gizlət.
                    for (int i = 0; i < Wins.Count; i++)
                    {
                        var line = _allLines[Wins[i].Line];
                        line.gameObject.SetActive(false);
                    }
                    step++;
                }
                else
                {
                    if (step == 0)
                    {
                        step = 1;
                    }
                    // step counts from 1, so the win shown is Wins[step - 1].
                    LineRenderer line = _allLines[Wins[step - 1].Line];
                    
                    if (ShownWinChanged != null)
                    {
                        ShownWinChanged(string.Format("Line reward: {0}", Wins[step - 1].WinGold));
                    }
                    // Frames animate in their own coroutine so this loop's timing is not delayed;
                    // the same call with false turns them off after the wait.
                    SetShowFrameLine(step - 1, true);
                    line.gameObject.SetActive(true);

                    yield return new WaitForSeconds(_winShowPeriod);

                    SetShowFrameLine(step - 1, false);
                    line.gameObject.SetActive(false);

                    step++;
                    
                    if (step > size)
                    {
                        step = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a separate coroutine and returns at once.
        /// </summary>
        public void SetShowFrameLine(int lineOrder, bool show)
        {
            StartCoroutine(ShowFramesCoroutine(lineOrder, show));
        }

        /// <summary>
        /// Walks reels 0 up to the line's MatchCount, one reel per fixed update, and uses the
        /// line's slot row on each reel. The Spine animation restarts only on show, and only for
        /// symbols that have one.
        /// </summary>
        IEnumerator ShowFramesCoroutine(int lineOrder, bool show)
        {
            var wi = Wins[lineOrder];
            var ld = GetLineController(wi.Line);
            for (var i = 0; i < ld.MatchCount; i++)
            {
                SymbolManager symbol = Reels[i].Symbols[ld.Slots[i]].GetComponent<SymbolManager>();
                if (symbol.SymbolAnimation != null)
                {
                    if (show == true)
                    {
                        symbol.ShowSpineAnimation();
                    }
                }
                
                symbol.SetAnimation(show);

                yield return new WaitForFixedUpdate();
            }
        }

        public void StartShowWinsCoroutine(bool force = false)
        {
            // Skipped when there are no wins, since ShowWins indexes Wins[0] without a check, and
            // while a spin runs, since its CheckWin replaces the Wins the cycle reads (a splash that
            // ends during the spin would restart it). A cycle already running is stopped first, so
            // only one runs.
            if (Wins.Count > 0 && !SpinController.InSpin)
            {
                _isShowWinsCoroutineWorking = true;
                StopCoroutine("ShowWins");
                StartCoroutine("ShowWins");
            }
        }

        /// <summary>
        /// Only stops the cycle; lines and frames already on screen stay until HideAllLines or
        /// HideWins.
        /// </summary>
        public void StopShowWinsCoroutine()
        {
            _isShowWinsCoroutineWorking = false;
            StopCoroutine("ShowWins");
        }

        /// <summary>
        /// Runs as a coroutine because the clearing is spread over fixed updates.
        /// </summary>
        public void HideWins()
        {
            StartCoroutine("HideWinsCoroutine");
        }

        /// <summary>
        /// Clears the first four symbol slots of every reel, so each reel needs at least four
        /// symbols.
        /// </summary>
        public void HideWinsParticles()
        {
            for (int i = 0; i < Reels.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    Reels[i].Symbols[j].GetComponent<SymbolManager>().SetAnimation(false);
                }
            }
        }

        /// <summary>
        /// With no wins it returns early and leaves AllLinesSet unchanged. Otherwise it stops the
        /// cycle and clears one reel per fixed update.
        /// </summary>
        IEnumerator HideWinsCoroutine()
        {
            if (Wins.Count == 0)
            {
                yield break;
            }

            AllLinesSet = false;
            StopCoroutine("ShowWins");

            for (var k = 0; k < Reels.Count; k++)
            {
                // Every win's symbols, since the one shown alone may be any of them.
                foreach (var wi in Wins)
                {
                    var ld = GetLineController(wi.Line);
                    Reels[k].Symbols[ld.Slots[k]].GetComponent<SymbolManager>().SetAnimation(false);
                }

                yield return new WaitForFixedUpdate();

                // If Wins was emptied during the wait, the remaining reels are skipped.
                if (Wins.Count == 0)
                {
                    break;
                }
            }

            if (ShownWinChanged != null)
            {
                ShownWinChanged(string.Empty);
            }
        }

        /// <summary>
        /// Each payline gets a renderer with one point per reel, placed at the symbol in that
        /// line's slot row with z flattened to 0, colored from the line and hidden until a win
        /// needs it. Every renderer is a child of a new WinLineContainer object.
        /// </summary>
        public void SetAllLines()
        {       
            lineParent = new GameObject();
            lineParent.name = "WinLineContainer";
            lineParent.transform.SetParent(gameObject.transform);
            lineParent.gameObject.layer = SortingLayer.GetLayerValueFromName("UI");
            
            _allLines = new List<LineRenderer>();
                
            for (var i = 0; i < SlotMachine.LineList.Count; i++)
            {            
                var lineGameObject = new GameObject();
                lineGameObject.name = "WinLine";
                
                LineRenderer lineRenderer = lineGameObject.AddComponent<LineRenderer>();
                lineRenderer.positionCount = Reels.Count;

                Line ld = GetLineController(i);

                Vector3[] pos = new Vector3[Reels.Count];
                
                lineRenderer.startColor = ld.color;
                lineRenderer.endColor = ld.color;

                for (int j = 0; j < Reels.Count; j++)
                {
                    var vec = Reels[j].Symbols[ld.Slots[j]].transform.position;
                    pos[j] = new Vector3(vec.x, vec.y, 0);
                }
                lineRenderer.SetPositions(pos);
                
                lineRenderer.material = LineMaterial;

                lineRenderer.sortingOrder = 20;
                lineGameObject.transform.SetParent(lineParent.transform);
                
                lineRenderer.widthMultiplier = 0.08f;

                lineRenderer.gameObject.SetActive(false);

                _allLines.Add(lineRenderer);
            }
        }


        private bool _isLinesClosed;

        private void ShowAllLines(int size)
        {
            IsWonLinesShown = true;
            for (int i = 0; i < size; i++)
            {
                LineRenderer line = _allLines[i];
                line.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Only deactivates renderers; symbol frames are left to HideWins.
        /// </summary>
        public void HideAllLines()
        {
            IsWonLinesShown = false;
            foreach (var line in _allLines)
            {
                line.gameObject.SetActive(false);
            }                        
        }

        /// <summary>
        /// Any index at or past the table count becomes 0, and any negative index becomes the last
        /// entry. With 5 entries, 5 or 7 becomes 0 and -1 becomes 4. TotalBet is RealLine ×
        /// RealBet, for example 20 × 50 gives 1000. Changing lines during a result ends it and
        /// hides the wins; if lines are shown, the first RealLine lines are drawn again.
        /// </summary>
        public void LineSet(int line)
        {
            Line = line;
            if (Line >= SlotMachine.LineTable.Count)
            {
                Line = 0;
            }
            if (Line < 0)
            {
                Line = SlotMachine.LineTable.Count - 1;
            }

            RealLine = SlotMachine.LineTable[Line];
            TotalBet = RealLine * RealBet;
            if (InResult)
            {
                InSplashShow = false;
                InResult = false;
                HideWins();
            }
            if (IsWonLinesShown)
            {
                HideAllLines();
                ShowAllLines(RealLine);
            }
        }

        /// <summary>
        /// Wraps the index over TempBetList in the same way as LineSet, and recomputes TotalBet
        /// with the current RealLine; result state and lines are left alone.
        /// </summary>
        public void BetSet(int bet)
        {
            Bet = bet;
            var minBet = 0;
            var maxBetIndex = TempBetList.Count - 1;
            if (Bet > maxBetIndex)
            {
                Bet = minBet;
            }
            if (Bet < minBet)
            {
                Bet = maxBetIndex;
            }
            RealBet = TempBetList[Bet];
            TotalBet = RealLine * RealBet;
        }

        /// <summary>
        /// Compares the smallest bet amount, after the sort in Start, times the first LineTable
        /// entry against the current gold; the check passes when they are equal.
        /// </summary>
        public bool CheckCoinsAreEnoughForMinBet()
        {
            var minBet = TempBetList[0];
            var minLine = SlotMachine.LineTable[0];
            var betSum = minLine * minBet;

            return betSum <= GameController.Instance.GetGold();
        }

        public void SetRandomSymbolToReel()
        {
            for (int i = 0; i < Reels.Count; i++)
            {
                Reels[i].SetSymbolRandom();
            }
        }

        public void StopSpin()
        {
            SpinController.StopSpin();
        }

        /// <summary>
        /// Both lookups go by index through Instance and throw if the index is out of range.
        /// </summary>
        public static Symbol GetSymbol(int idx)
        {
            return Instance.SlotMachine.SymbolList[idx];
        }

        public static Line GetLineController(int idx)
        {
            return Instance.SlotMachine.LineList[idx];
        }

        /// <summary>
        /// Restarts the display only when neither flag is set; StartShowWinsCoroutine still skips
        /// it when there are no wins or a spin is running.
        /// </summary>
        private void PopupClosed(ContentType contentType)
        {
            // Acildigi zaman hide olan xetleri ve yaziları duzgun gosterir.
            var slot = SceneSlotGame.Instance.Slot;
            if (!slot.AllLinesSet && !slot.IsWonLinesShown)
            {
                GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine();
            }
        }

        /// <summary>
        /// HideAllLines clears IsWonLinesShown, and HideWins clears AllLinesSet when wins exist, so
        /// closing the popup leaves both flags false and the display restarts.
        /// </summary>
        private void PopupOpening(ContentType contentType)
        {
            // PopUp acilandan sonra gosterilen xetleri ve eslesmeleri hide edir.
            var slot = SceneSlotGame.Instance.Slot;
            if (slot.AllLinesSet || slot.IsWonLinesShown)
            {
                GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
                GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
            }
        }

        /// <summary>
        /// The events reached through types such as SceneSlotGame and SplashController hold
        /// delegates to this instance, so unsubscribing keeps them from calling into a destroyed
        /// object.
        /// </summary>
        void OnDestroy()
        {
            Nav.Popup.Opening -= PopupOpening;
            Nav.Popup.Closed -= PopupClosed;
            
            SceneSlotGame.MiniGameHidden -= SceneSlotGameOnMiniGameHidden;
            SplashController.IsSplashActive -= SplashIsActiveEvent;
            SpinController.SpinEnd -= SpinControllerOnSpinEnd;
        }
    }
}
