using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Managers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.View.Popups;
using Assets.Scripts.View.SlotGameUI;
using Assets.Scripts.Wof;
using Assets.SlotPerfectKit.Scripts;
using BE;
using BestHTTP;
using LitJson;
using SlotExtraLibrary.Helpers.Enums;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// Root of the "Game" scene. It holds the player, the plain controllers and the scene's
    /// components, asks the server for its version, logs the player in and opens slots. It lives
    /// for the whole run, so every other script reaches the game through Instance.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        #region Static

        public static GameController Instance;

        /// <summary>
        /// Local clock minus server clock, set by LobbyController from the general info.
        /// </summary>
        public static TimeSpan Difference { get; set; }

        /// <summary>
        /// The server's clock: local now minus Difference.
        /// </summary>
        public static DateTime SlotDateTimeNow
        {
            get { return DateTime.Now.Subtract(Difference); }
        }

        public static string GetDeviceUniqueID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        #endregion

        #region Scene components

        public AudioController AudioController;
        public BadConnectionOverlay BadConnectionOverlay;
        public NoInternetOverlay NoInternetOverlay;
        public BonusRewardController BonusRewardController;
        public BottomPanelController BottomPanelController;
        public FreeSpinUIController FreeSpinUiController;
        public MainMenuController MainMenuController;
        public UIDoubleGame DoubleGame;
        public HTMLScreen HtmlScreen;
        public JackpotController JackpotController;
        public Jackpot_WofController JackpotWofController;
        public LeaderboardController LeaderboardController;
        public LobbyController LobbyController;
        public global::View.LobbyScroll LobbyScroll;
        public Transform LobbyTransform;
        public PayTableController PayTableController;
        public PaymentSceneController PaymentSceneController;
        public PiggyBankController PiggyBankController;
        public PopupManager PopupManager;
        public SplashController SplashController;
        public TopMenuController TopMenuController;
        public TopPanelController TopPanelController;
        public VIPController VipController;
        public WofController WofController;
        public ParticleController ParticleController;

        #endregion

        #region Bet table

        /// <summary>
        /// Per-line bet amounts in ascending order. A slot's minBet and a level cap's maxBetIndex
        /// are indexes into this table.
        /// </summary>
        public int[] BetTableInfo =
        {
            1, 2, 5, 10, 20, 50, 100, 200, 500, 1000,
            2000, 5000, 10000, 20000, 50000, 100000
        };

        #endregion

        #region Player and plain controllers

        public User ActiveUser { get; private set; }
        public ClientConfigData ClientConfigData { get; set; }
        public GameInfo GameInfo { get; private set; }
        public LevelController LevelController { get; private set; }
        public UserController UserController { get; private set; }
        public SocialController SocialController { get; private set; }
        public StoreController StoreController { get; private set; }
        public FacebookController FacebookController { get; private set; }
        public CampaignController CampaignController { get; private set; }
        public NameChangeController NameChangeController { get; private set; }
        public QuestController QuestController { get; private set; }
        public WindowSemaphore WindowFlowController { get; private set; }

        #endregion

        #region State

        public int SessionCount { get; private set; }
        /// <summary>
        /// True for a player who has just registered: the lobby is skipped and the first slot opens.
        /// </summary>
        public bool IsFirstTime { get; private set; }
        public bool WillLoadEgyptAtStart { get; set; }
        /// <summary>
        /// True when the rank the server gave at log-in differs from the one this device saw last.
        /// </summary>
        public bool IsRankChangedOnLogin { get; private set; }
        public bool ShouldShowVIP { get; set; }
        public bool IsInGame { get; set; }
        public bool InLobby { get { return !IsInGame; } }

        /// <summary>
        /// The budget the server gave with the last spin.
        /// </summary>
        public long CurrentBudget { get; set; }
        /// <summary>
        /// The budget before the last SetGold.
        /// </summary>
        public long PreviousBudget { get; private set; }
        public int TargetPayoutTable { get; set; }

        public RankBenefits CurrentRankBenefits
        {
            get { return ClientConfigData.RankBenefits[ActiveUser.Rank]; }
        }

        public SlotMachine CurrentSlotMachine { get; private set; }
        public SlotMachineDTO CurrentSlotMachineDTO { get; private set; }
        public GameObject ScenePrefab { get; private set; }
        public SlotGame CurrentSlotGame { get; private set; }
        public SceneSlotGame CurrentSceneSlotGame { get; private set; }

        #endregion

        #region Events

        public event Action<string> RegisterSucceeded;
        public event Action<string> LoginSucceeded;
        public event Action<long, float> GoldChanged;
        public event Action<RankBenefits> RankChanged;
        public event Action GeneralDataReceived;
        public event Action NewSlotMachineStarted;
        public event Action BonusGameStarted;
        public event Action BonusGameEnded;
        public event Action<bool> ApplicationFocusEvent;
        public event Action<WofDTO, int> GetWofPrizesRequestFinished;

        #endregion

        private const string UserIdKey = "UserID";
        private const string SessionCountKey = "SessionCount";
        public const string LastRankKey = "LastRank";
        /// <summary>
        /// The scene that holds SlotStarter.
        /// </summary>
        private const string SlotSceneName = "Slot";

        private readonly PanLog _log = new PanLog("GameController", DebugLevels.Log);
        private bool _isVersionChecked;

        #region MonoBehaviour

        private void Awake()
        {
            Instance = this;
            // The "Remover" and slot scene loads replace the scene, so the game root is kept.
            DontDestroyOnLoad(gameObject);

            // The order matters: LevelController needs the user and the game info, and the quest
            // handlers built by QuestController read LevelController. The semaphore reads the
            // scene components, which are set before Awake.
            ActiveUser = new User();
            ClientConfigData = new ClientConfigData();
            GameInfo = new GameInfo();
            LevelController = new LevelController(ActiveUser, GameInfo);
            UserController = new UserController();
            SocialController = SocialController.Initialize();
            StoreController = new StoreController();
            FacebookController = new FacebookController();
            CampaignController = new CampaignController();
            NameChangeController = new NameChangeController();
            QuestController = new QuestController(ActiveUser);
            WindowFlowController = new WindowSemaphore();

            SceneSlotGame.MiniGameShown += SceneSlotGameOnMiniGameShown;
            SceneSlotGame.MiniGameHidden += SceneSlotGameOnMiniGameHidden;
        }

        private void Start()
        {
            OneSignalController.InitOneSignal();
            GetServerVersionInfo();
        }

        private void OnDestroy()
        {
            SceneSlotGame.MiniGameShown -= SceneSlotGameOnMiniGameShown;
            SceneSlotGame.MiniGameHidden -= SceneSlotGameOnMiniGameHidden;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (ApplicationFocusEvent != null)
                ApplicationFocusEvent(hasFocus);
        }

        #endregion

        #region Start-up and log-in

        public void GetServerVersionInfo()
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.GetServerVersionInfo), HTTPMethods.Post,
                OnServerVersionInfoRequestFinished);
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// A failed request shows the no-internet overlay, whose close asks again. LoadingController
        /// also asks again after an outage, so only the first good answer goes on to the log-in.
        /// </summary>
        private void OnServerVersionInfoRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response == null || response.StatusCode != 200)
            {
                _log.Error("Bad ServerVersionInfo Request!", "OnServerVersionInfoRequestFinished");
                NoInternetOverlay.Show(GetServerVersionInfo);
                return;
            }

            var versionInfo = JsonMapper.ToObject<ServerVersionInfoDTO>(response.DataAsText);
            if (!string.IsNullOrEmpty(versionInfo.serverUrl))
                ClientEnvironmentController.Instance.SetReleaseServerUrl(versionInfo.serverUrl);
            if (!string.IsNullOrEmpty(versionInfo.assetBundleUrl))
                ClientEnvironmentController.Instance.SetReleaseAssetBundleUrl(versionInfo.assetBundleUrl);

            if (_isVersionChecked)
                return;

            var clientVersion = ClientEnvironmentController.Instance.ClientVersion;
            // A required update leaves only the update button.
            if (versionInfo.requiredVersion > clientVersion)
            {
                LoadingController.Instance.UpdateAvailableDialog.Initialize(false, null);
                return;
            }

            _isVersionChecked = true;
            AssetBundleController.Instance.Init();

            if (versionInfo.optionalVersion > clientVersion)
                LoadingController.Instance.UpdateAvailableDialog.Initialize(true, Login);
            else
                Login();
        }

        /// <summary>
        /// A player with no stored id registers; anyone else logs in with the stored id.
        /// </summary>
        private void Login()
        {
            var userId = PlayerPrefs.GetString(UserIdKey, string.Empty);
            if (string.IsNullOrEmpty(userId))
            {
                Register();
                return;
            }

            // Set first, so the request also carries the id in its header.
            ActiveUser.UserID = userId;
            var request = new PanHTTPRequest(new Uri(ConnectionController.LoginUrl), HTTPMethods.Post, OnLoginRequestFinished);
            request.AddField("userId", userId);
            request.AddField("deviceId", GetDeviceUniqueID());
            request.AddField("platformUserId", GetPlatformUserId());
            request.SendRequest(PanRequestTypes.Critical);
        }

        private void Register()
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.RegisterUrl), HTTPMethods.Post, OnRegisterRequestFinished);
            request.AddField("deviceId", GetDeviceUniqueID());
            request.AddField("platformUserId", GetPlatformUserId());
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// The Facebook id, when this device is logged in to Facebook; empty otherwise.
        /// </summary>
        private string GetPlatformUserId()
        {
            return SocialController.IsLoggedIn ? SocialController.FacebookUserID : string.Empty;
        }

        /// <summary>
        /// A 404 means the server does not know the stored id, so the player registers anew.
        /// </summary>
        private void OnLoginRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response != null && response.StatusCode == 404)
            {
                _log.Warning("Unknown user, registering anew.", "OnLoginRequestFinished");
                ActiveUser.UserID = null;
                PlayerPrefs.SetString(UserIdKey, string.Empty);
                Register();
                return;
            }

            if (response == null || response.StatusCode != 200)
            {
                _log.Error("Bad Login Request!", "OnLoginRequestFinished");
                NoInternetOverlay.Show(Login);
                return;
            }

            SetUserData(response.DataAsText);
            if (LoginSucceeded != null)
                LoginSucceeded(ActiveUser.UserID);
            AskForPushNotifications();
            OpenLobby();
        }

        private void OnRegisterRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response == null || response.StatusCode != 200)
            {
                _log.Error("Bad Register Request!", "OnRegisterRequestFinished");
                NoInternetOverlay.Show(Register);
                return;
            }

            IsFirstTime = true;
            WillLoadEgyptAtStart = true;
            SetUserData(response.DataAsText);
            if (RegisterSucceeded != null)
                RegisterSucceeded(ActiveUser.UserID);
            // The new player is logged in as well.
            if (LoginSucceeded != null)
                LoginSucceeded(ActiveUser.UserID);
            AskForPushNotifications();
            OpenLobby();
        }

        /// <summary>
        /// Fills the active user, counts the session and shows the budget. The rank is compared with the one this
        /// device stored at its last log-in; a first log-in counts as unchanged.
        /// </summary>
        private void SetUserData(string userData)
        {
            ActiveUser.SetUserData(UserController.DeserializeUserDTO(userData));
            PlayerPrefs.SetString(UserIdKey, ActiveUser.UserID);

            SessionCount = PlayerPrefs.GetInt(SessionCountKey, 0) + 1;
            PlayerPrefs.SetInt(SessionCountKey, SessionCount);

            IsRankChangedOnLogin = PlayerPrefs.GetInt(LastRankKey, (int)ActiveUser.Rank) != (int)ActiveUser.Rank;
            PlayerPrefs.SetInt(LastRankKey, (int)ActiveUser.Rank);

            // Raises GoldChanged, so the top panel shows the server's budget.
            SetGold(ActiveUser.Budget);
        }

        /// <summary>
        /// NotificationPopup stores "NotificationPopupWillShown": while it is 1 (the default: never asked,
        /// or asked and refused) the prompt is queued; after a yes (0) the ids are asked for at every log-in.
        /// </summary>
        private void AskForPushNotifications()
        {
            if (PlayerPrefs.GetInt("NotificationPopupWillShown", 1) == 1)
                QueueAfterLoading(ContentType.Notification);
            else
                OneSignalController.RegisterForPushNotifications();
        }

        /// <summary>
        /// Queues a popup of the log-in once the loading screen has closed, so that it can't stand in front of
        /// a popup the loading screen waits for (the account clash of its Facebook offer).
        /// </summary>
        private void QueueAfterLoading(ContentType contentType)
        {
            var loading = LoadingController.Instance;
            if (loading == null || !loading.IsActive)
            {
                Nav.Popup.Register(contentType, NavigationType.Queue);
                return;
            }
            Action<LoadingController.LoadingType> closed = null;
            closed = type =>
            {
                loading.LoadingScreenClosed -= closed;
                Nav.Popup.Register(contentType, NavigationType.Queue);
            };
            loading.LoadingScreenClosed += closed;
        }

        /// <summary>
        /// The lobby panel is opened so that popups find an active panel. LobbyController asks for
        /// the general info and shows the lobby, or the first slot for a new player.
        /// </summary>
        private void OpenLobby()
        {
            if (Nav.Panel.ActiveView == null)
                Nav.Panel.Open(ContentType.Lobby);
            LobbyController.Initialize();
        }

        #endregion

        #region Money and rank

        public long GetGold()
        {
            return ActiveUser.Budget;
        }

        /// <summary>
        /// A speed of 1 lets the top panel pick the count-up time itself.
        /// </summary>
        public void SetGold(long gold, float speed = 1f)
        {
            PreviousBudget = ActiveUser.Budget;
            ActiveUser.Budget = gold;
            if (GoldChanged != null)
                GoldChanged(gold, speed);
        }

        public void SetLuck(long luck)
        {
            ActiveUser.Luck = luck;
        }

        public long GetStatusPoints()
        {
            return ActiveUser.StatusPoints;
        }

        /// <summary>
        /// Only stores the points; the server works out the rank and the client learns it at the
        /// next log-in.
        /// </summary>
        public void SetStatusPoints(long statusPoints)
        {
            ActiveUser.StatusPoints = statusPoints;
        }

        /// <summary>
        /// Inclusive sum of RequiredStatusPoints for ranks 0 through rank.
        /// </summary>
        public long CalculateTotalRankPoints(Ranks rank)
        {
            long totalPoint = 0;

            for (int i = 0; i <= (int)rank; i++)
            {
                totalPoint += ClientConfigData.RankBenefits[(Ranks)i].RequiredStatusPoints;
            }

            return totalPoint;
        }

        /// <summary>
        /// Queues RankUpPopup, which shows the rank the active user now holds.
        /// </summary>
        public void FireRankChanged(RankBenefits rankBenefits)
        {
            QueueAfterLoading(ContentType.RankUp);
            if (RankChanged != null)
                RankChanged(rankBenefits);
        }

        public void FireGeneralDataReceived()
        {
            if (GeneralDataReceived != null)
                GeneralDataReceived();
        }

        #endregion

        #region Slots

        /// <summary>
        /// Keeps the machine's data and prefab for the slot scene, hides the lobby and loads the
        /// slot scene. SlotStarter there builds the machine from ScenePrefab.
        /// </summary>
        public void ChangeSlotMachine(SlotItemInfo slotItemInfo, SlotMachineDTO slotMachineDto, GameObject scenePrefab)
        {
            _log.Write("Change slot machine to " + slotItemInfo.Name, "ChangeSlotMachine");
            CurrentSlotMachineDTO = slotMachineDto;
            CurrentSlotMachine = new SlotMachine { Name = slotItemInfo.Name };
            FillSlotMachine(CurrentSlotMachine, slotMachineDto);
            ScenePrefab = scenePrefab;

            IsInGame = true;
            LobbyTransform.gameObject.SetActive(false);
            BottomPanelController.Show();

            if (NewSlotMachineStarted != null)
                NewSlotMachineStarted();

            SceneManager.sceneLoaded += OnSlotSceneLoaded;
            SceneManager.LoadSceneAsync(SlotSceneName);
        }

        private void OnSlotSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (scene.name != SlotSceneName)
                return;
            SceneManager.sceneLoaded -= OnSlotSceneLoaded;
            LoadingController.Instance.HideLoading(false);
        }

        /// <summary>
        /// Updates the running machine in place, so the slot keeps its symbol prefabs.
        /// </summary>
        public void UpdateSlotMachineData(SlotMachineDTO slotMachineDto)
        {
            CurrentSlotMachineDTO = slotMachineDto;
            FillSlotMachine(CurrentSlotMachine, slotMachineDto);
        }

        private void FillSlotMachine(SlotMachine slotMachine, SlotMachineDTO slotMachineDto)
        {
            slotMachine.Id = slotMachineDto.id;
            slotMachine.Version = slotMachineDto.version;
            slotMachine.BonusType = slotMachineDto.bonusType;
            slotMachine.BonusRewards = slotMachineDto.bonusRewards;
            slotMachine.BonusSteps = slotMachineDto.bonusSteps;
            slotMachine.RowCount = slotMachineDto.deckChooser.rowCount;
            slotMachine.LineTable = new List<int>(slotMachineDto.lineTable);
            slotMachine.MinBet = slotMachineDto.minBet;
            slotMachine.LineList = slotMachineDto.lines.Select(l => new Line(l.location[0], l.location[1],
                l.location[2], l.location[3], l.location[4], l.colorString)).ToList();

            if (slotMachine.SymbolList == null)
                slotMachine.SymbolList = new List<Symbol>();
            var deckSymbols = slotMachineDto.deckChooser.deckSymbols;
            for (var i = 0; i < deckSymbols.Length; i++)
            {
                if (i == slotMachine.SymbolList.Count)
                    slotMachine.SymbolList.Add(new Symbol());
                slotMachine.SymbolList[i].type = Symbol.StringToSymbolType(deckSymbols[i].symbolType);
                slotMachine.SymbolList[i].reward = deckSymbols[i].reward;
            }
        }

        public void RegisterSlotGame(SlotGame slotGame)
        {
            CurrentSlotGame = slotGame;
        }

        public void RegisterSlotScene(SceneSlotGame sceneSlotGame)
        {
            CurrentSceneSlotGame = sceneSlotGame;
        }

        /// <summary>
        /// Null when no package of the lobby has the id.
        /// </summary>
        public SlotItemInfo GetSlotInfoById(int slotId)
        {
            return LobbyController.SlotPackageInfos.SelectMany(p => p.SlotItemInfos).FirstOrDefault(s => s.Id == slotId);
        }

        /// <summary>
        /// Position of the slot among the slots that unlock by level (the ready ones), ordered by
        /// required level; -1 when it is not among them.
        /// </summary>
        public int GetFilteredSlotIndex(SlotItemInfo slotItemInfo)
        {
            return LobbyController.SlotPackageInfos.SelectMany(p => p.SlotItemInfos)
                .Where(s => s.IsReady)
                .OrderBy(s => s.RequiredLevel)
                .ToList()
                .FindIndex(s => s.Id == slotItemInfo.Id);
        }

        private void SceneSlotGameOnMiniGameShown()
        {
            if (BonusGameStarted != null)
                BonusGameStarted();
        }

        private void SceneSlotGameOnMiniGameHidden(long bonusGameWin, int slotId)
        {
            if (BonusGameEnded != null)
                BonusGameEnded();
        }

        #endregion

        #region Requests

        public void GetWofPrizes()
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.GetWofPrizes), HTTPMethods.Post, OnWofPrizesRequestFinished);
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Listeners get the prizes only with a 200; otherwise null and the status (0 when there
        /// was no response).
        /// </summary>
        private void OnWofPrizesRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            var statusCode = response == null ? 0 : response.StatusCode;
            var wofDto = statusCode == 200 ? JsonMapper.ToObject<WofDTO>(response.DataAsText) : null;
            if (GetWofPrizesRequestFinished != null)
                GetWofPrizesRequestFinished(wofDto, statusCode);
        }

        /// <summary>
        /// Sends only the values given; a null value is left out. The caller reads the status.
        /// </summary>
        public void UpdateUserPersonalInfo(string userName, string userEmail, string platformUserId,
            OnRequestFinishedDelegate callback)
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.UpdateUserUrl), HTTPMethods.Post, callback);
            if (userName != null)
                request.AddField("userName", userName);
            if (userEmail != null)
                request.AddField("userEmail", userEmail);
            if (platformUserId != null)
                request.AddField("platformUserId", platformUserId);
            request.SendRequest(PanRequestTypes.Critical);
        }

        #endregion

        #region Scheduling

        /// <summary>
        /// Runs on CoroutineController, so it also runs while this object is inactive.
        /// </summary>
        public void DoAfterGivenTime(float seconds, Action action)
        {
            CoroutineController.Instance.StartChildCoroutine(DoAfterGivenTimeCoroutine(seconds, action));
        }

        public void DoAfterFixedUpdate(Action action)
        {
            CoroutineController.Instance.StartChildCoroutine(DoAfterFixedUpdateCoroutine(action));
        }

        private IEnumerator DoAfterGivenTimeCoroutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private IEnumerator DoAfterFixedUpdateCoroutine(Action action)
        {
            yield return new WaitForFixedUpdate();
            action();
        }

        #endregion
    }
}
