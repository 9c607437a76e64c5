/*
 * Runs the lobby from its first server fetch to the moment it is on screen, and handles lobby
 * actions such as the VIP room switch, bouncing coins and opening a slot by name. Initialize posts
 * a general-info request. Its handler copies server settings into GameController subsystems, then
 * either prepares the first slot on a first login or starts a chain that loads the package prefab,
 * then the item prefab, then builds the lobby item lists. When a package reports loaded,
 * OnePackageHasLoaded raises LobbyReady. LoadLobby either uses that signal at once or waits for it
 * before showing the lobby. The flags _isInitialized, _packagesLoaded, _isLobbyAwaited and
 * IsLobbyReady are shared across these steps and decide whether each call acts, waits or only
 * hides the loading screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AssetBundleSystem.Models;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers;
using Assets.Scripts.Jackpot.JackpotWof;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.View;
using Assets.Dranolio.Extensions;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanQuestSystem;
using BestHTTP;
using BestHTTP.Extensions;
using LitJson;
using ParticlePlayground;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using View;
using Assets.Scripts.View.Popups.RateUs;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers
{
    public class LobbyController : MonoBehaviour
    {
        /// <summary>
        /// Raised one fixed update after LoadLobby has shown the lobby, and only if the controller
        /// is still initialized by then.
        /// </summary>
        public static event Action LobbyOpened;
        /// <summary>
        /// OnePackageHasLoaded raises this with true when a package finishes loading. LoadLobby
        /// raises it with false when the lobby was already ready, so a waiting WaitLobbyReady
        /// handler ignores that call.
        /// </summary>
        public static event Action<bool> LobbyReady;

        /// <summary>
        /// Assigned in Initialize, so it stays null until the first Initialize call.
        /// </summary>
        public static LobbyController Instance;

        public bool IsLobbyLoaded { get; set; }

        /// <summary>
        /// Set to true by OnePackageHasLoaded; no code here sets it back to false.
        /// </summary>
        public bool IsLobbyReady;

        public List<SlotPackage> SlotPackages;

        /// <summary>
        /// Compared against the server's RateUsAfterWinInARow threshold in CheckShouldRateUsOpen.
        /// </summary>
        public int WinCounter { get; set; }

        public AudioClip LobbyAudioClip;
        public AudioClip HourlyBonusAudioClip;

        public RectTransform Viewport;
        public Transform SlotPackageContainer;

        /// <summary>
        /// Reads straight through to _lobbyDto, so it only works after
        /// OnGetLobbyDataRequestFinished has stored a successful response.
        /// </summary>
        public List<SlotPackageInfo> SlotPackageInfos
        {
            get { return _lobbyDto.SlotPackageInfos;}
        }

        private GameController _gameController
        {
            get { return GameController.Instance;}
        }

        public Button VipRoomButton;
        public Button LobbyRoomButton;

        public ParticlePlayground.PlaygroundParticlesC BouncingCoinsParticle;
        public ParticlePlayground.PlaygroundParticlesC LobbyShineParticle;

        public AudioClip LobbyCoinAudioClip;

        private readonly PanLog _log = new PanLog("LobbyController", DebugLevels.Log);

        public Lobby_AnnouncementController LobbyAnnouncementController;

        /// <summary>
        /// True while the VIP room is shown. ToggleVip flips it, and SetVip uses it to pick which
        /// room button is visible.
        /// </summary>
        public bool IsVip;
        /// <summary>
        /// When true, the next OnEnable skips the lobby music once and then clears the flag.
        /// </summary>
        public bool WofOpened;

        public GameObject HorizontalScrollSnap;

        /// <summary>
        /// The lobby clip is passed with true, which is presumably its loop flag; the call is
        /// skipped while the wheel-of-fortune flag is set.
        /// </summary>
        private void OnEnable()
        {
            if (!WofOpened)
            {
                if (LobbyAudioClip != null)
                {
                    AudioController.Instance.PlayAudioClip(AudioClipType.Lobby, LobbyAudioClip, true);
                }
                else 
                {
                    _log.Write("Lobby Audio Clip is null");
                }
            }
            WofOpened = false;
            // Subscribed again on every enable. The handler removes itself after its first call,
            // so each enable covers one override result.
            FacebookController.OverrideAccountToFacebookCompleted += OnOverrideAccountToFacebookCompleted;
        }

        /// <summary>
        /// A successful account override clears the VIP room flag and _isInitialized, so the next
        /// Initialize call fetches general info again for the new account.
        /// </summary>
        private void OnOverrideAccountToFacebookCompleted(bool isSuccess)
        {
            FacebookController.OverrideAccountToFacebookCompleted -= OnOverrideAccountToFacebookCompleted;
            if (isSuccess)
            {
                IsVip = false;
                _isInitialized = false;
            }
        }

        /// <summary>
        /// Stops both particle systems and hides them when the controller is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            LobbyShineParticle.emit = false;
            BouncingCoinsParticle.emit = false;

            LobbyShineParticle.gameObject.SetActive(false);
            BouncingCoinsParticle.gameObject.SetActive(false);
        }


        /// <summary>
        /// Guards Initialize so that general info is requested only once per account. A successful
        /// Facebook override resets it.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Set by the first package load; a repeated Initialize hides the loading screen only after
        /// this is true.
        /// </summary>
        private bool _packagesLoaded = false;
        /// <summary>
        /// True while a LoadLobby call waits on LobbyReady. It stops OnePackageHasLoaded from
        /// calling LoadLobby a second time for the same wait.
        /// </summary>
        private bool _isLobbyAwaited = false;

        /// <summary>
        /// Runs once per account: it sets Instance, starts the shine particle and sends the
        /// general-info request. Later calls return early.
        /// </summary>
        public void Initialize()
        {
            if (_isInitialized)
            {
                // A repeated call only clears a loading screen that is still up, and only if the
                // wheel of fortune is closed and packages have loaded.
                if(LoadingController.Instance.IsActive && !_gameController.WofController.IsOpened && _packagesLoaded)
                    LoadingController.Instance.HideLoading(false);
                return;
            }

            _isInitialized = true;
            Instance = this;

            LobbyShineParticle.gameObject.SetActive(true);
            LobbyShineParticle.emit = true;

            // The result arrives later in OnGetLobbyDataRequestFinished. Until then _lobbyDto and
            // SlotPackageInfos are unset.
            GetGeneralInfoFromServer();
            _log.Write("OneSignal: User ID: " + OneSignalController.PushUserId + " ; Token: " + OneSignalController.PushToken);
        }

        /// <summary>
        /// Shows the lobby once it is ready. Otherwise it shows a loading screen and subscribes
        /// WaitLobbyReady, which calls this method again when OnePackageHasLoaded raises
        /// LobbyReady(true).
        /// </summary>
        public void LoadLobby()
        {
            Initialize();
            _gameController.IsInGame = false;

            _log.Warning("LOBBY READY " + IsLobbyReady);
            // The false argument tells listeners that this is a re-entry into a lobby that was
            // already ready, not a fresh package load.
            if (IsLobbyReady)
            {
                if(LobbyReady != null)
                    LobbyReady(false);
            }
            else
            {
                _log.Warning("NO");
                // The loading screen is shown one fixed update later, not right away.
                _gameController.DoAfterFixedUpdate(()=>
                {
                    _log.Warning("Show Loading", "DoAfterFixedUpdate");
                    LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenLobby);
                });
                // The method returns here without showing the lobby. _isLobbyAwaited makes
                // OnePackageHasLoaded leave the next call of this method to WaitLobbyReady.
                LobbyReady += WaitLobbyReady;
                _isLobbyAwaited = true;
                return;
            }
            
            _gameController.BottomPanelController.Hide();

            _log.Warning("LOAD -> SHOW LOBBY");
            _gameController.LobbyTransform.gameObject.SetActive(true);

            // Uses the thresholds from client config, which are set only after a successful
            // general-info response.
            CheckShouldRateUsOpen(_gameController.ClientConfigData.RateUsAfterSessions,
                                  _gameController.ClientConfigData.RateUsAfterWinInARow,
                                  _gameController.ClientConfigData.RateUsLaterAfterDays);

            //Load Lobby Scroll
            if(!_gameController.LobbyScroll.IsLoaded)
            {
                _gameController.LobbyScroll.LoadScroll();
                _gameController.LobbyScroll.IsLoaded = true;
            }

            // Runs each time the lobby is shown. A leaderboard prize popup is registered again
            // each time while LBPrize stays nonzero.
            OnLobbyOpened();

            // _isInitialized is read again at run time, so an account override that happens within
            // this fixed update stops LobbyOpened from being raised.
            _gameController.DoAfterFixedUpdate(()=>
            {
                if(_isInitialized && LobbyOpened != null)
                    LobbyOpened();
            });
        }

        /// <summary>
        /// Ignores the false signal and reacts only to LobbyReady(true). It unsubscribes before
        /// calling LoadLobby, so that call cannot trigger this handler again.
        /// </summary>
        private void WaitLobbyReady(bool ready)
        {
            if(ready)
            {
                LobbyReady -= WaitLobbyReady;
                LoadLobby();
            }
        }

        /// <summary>
        /// Posts to the general-info URL, and the reply goes to OnGetLobbyDataRequestFinished.
        /// </summary>
        private void GetGeneralInfoFromServer()
        {
            _log.Write("GET GENERAL INFO!");
            PanHTTPRequest request = new PanHTTPRequest(new Uri(ConnectionController.GeneralInfoURL), HTTPMethods.Post,
                OnGetLobbyDataRequestFinished);
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Handles both the success and the failure event of the store product list. It removes
        /// both subscriptions, so the first event to fire lifts the raycast blocker and the other
        /// one is never handled.
        /// </summary>
        private void OnInitializePurchasingResult()
        {
            _gameController.PopupManager.SetRaycastBlockerActive(false);
            _gameController.StoreController.StoreProductsListReceiveFailed -= OnInitializePurchasingResult;
            _gameController.StoreController.StoreProductsListReceived -= OnInitializePurchasingResult;
        }


        /// <summary>
        /// Only a 200 response is used; any other status is logged and the lobby is not set up. On
        /// success the DTO is spread over the GameController subsystems before any lobby or slot
        /// loading starts.
        /// </summary>
        private void OnGetLobbyDataRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            _log.Write("OnLobbyDataRequestFinished: StatusCode: " + response.StatusCode);
            if (response.StatusCode == 200)
            {
                IsLobbyLoaded = true;
                // LitJson maps the response text onto GeneralInfoDTO by field name. lobbyInfo then
                // becomes the source for SlotPackageInfos and the asset bundle names.
                GeneralInfoDTO generalInfo = JsonMapper.ToObject<GeneralInfoDTO>(response.DataAsText);
                _lobbyDto = generalInfo.lobbyInfo;
                _gameController.GameInfo.LevelCaps = LevelCaps.DeserializeList(generalInfo.gameInfo.levelCaps);
                _gameController.BonusRewardController.HourlyBonusRewards = generalInfo.gameInfo.hourlyBonusRewards;
                _gameController.BonusRewardController.HourlyBonusTimeInterval = generalInfo.gameInfo.hourlyBonusTimeInterval;
                
                _gameController.ClientConfigData = new ClientConfigData(generalInfo.clientConfigData);
                _gameController.ShouldShowVIP = _gameController.ClientConfigData.ShouldShowVip;
                Nav.Popup.GetDefinition<RateUsPopup>().RateUsAfterSession =
                    _gameController.ClientConfigData.RateUsAfterSessions;
                Nav.Popup.GetDefinition<RateUsPopup>().RateUsAfterWinInARow =
                    _gameController.ClientConfigData.RateUsAfterWinInARow;
                Nav.Popup.GetDefinition<RateUsPopup>().RateUsAfterDays =
                    _gameController.ClientConfigData.RateUsLaterAfterDays;
                _gameController.CampaignController.DelayBetweenPopups = _gameController.ClientConfigData.DelayBetweenPopups;
                _gameController.JackpotController.NewsFeedUpdateInterval = _gameController.ClientConfigData.NewsFeedUpdateInterval;
                _gameController.JackpotController.JackpotWinnerNotification.CheckNotificationInterval = _gameController.ClientConfigData.CheckNotificationInterval;
                _gameController.JackpotController.JackpotWinnerNotification.ShowNotificationInterval = _gameController.ClientConfigData.ShowNotificationInterval;
                _gameController.PiggyBankController.PiggyBankConstant = generalInfo.clientConfigData.piggyBankConstant;
                // Stores local time minus server time. For example, a local clock of 12:00:05
                // against a server time of 12:00:00 gives 5 seconds.
                GameController.Difference = DateTime.Now.Subtract(_gameController.ClientConfigData.CurrentServerTime);
                _gameController.PaymentSceneController.StoreProducts = _gameController.ClientConfigData.StoreProducts;
                _gameController.StoreController.StoreProducts = _gameController.ClientConfigData.StoreProducts;
                _gameController.StoreController.InitializePurchasing();
                // Input is blocked while store purchasing initializes. The handler below unblocks
                // it on either store event.
                _gameController.PopupManager.SetRaycastBlockerActive(true);
                _gameController.StoreController.StoreProductsListReceived += OnInitializePurchasingResult;
                _gameController.StoreController.StoreProductsListReceiveFailed += OnInitializePurchasingResult;
                // If the store is already initialized, neither event may fire again, so the
                // handler is called directly to remove the blocker and both subscriptions.
                if(_gameController.StoreController.IsInitialized())
                    OnInitializePurchasingResult();


                _gameController.WofController.WofData = new WofData(generalInfo.wofData);
                _gameController.JackpotWofController.JackpotWofData = new Jackpot_WofData(generalInfo.jackpotWofTemplateData);
                _gameController.JackpotController.JackpotDataList = generalInfo.jackpotData.jackpotData;
                _gameController.LeaderboardController.NextLeaderboardResetDate = generalInfo.leaderboardData.nextLbReset;
                _gameController.LeaderboardController.LeaderboardResetInDays = generalInfo.leaderboardData.lbResetInDays;

                // Registers every quest chain held by the active user with the quest controller.
                foreach (QuestChainProgress questchainProgress in _gameController.ActiveUser.QuestChainProgresses)
                {
                    _gameController.QuestController.RegisterQuestChain(questchainProgress);
                }

                // Decides below whether the wheel of fortune opens before the first slot or the
                // lobby.
                bool hasWofSpins = _gameController.WofController.IsThereAnySpin();
                if (_gameController.IsFirstTime)
                {
                    _log.Warning(string.Format("Getting first slot item info -> SlotPackageInfos: {0} \"SlotItemInfos: {1}",
                        SlotPackageInfos.Count, SlotPackageInfos.Count > 0 ? SlotPackageInfos[0].SlotItemInfos.Length : -1));
                    // A first login goes straight into the first item of the first package, so the
                    // server must send at least one package with at least one item.
                    _firstSlotInfo = _lobbyDto.SlotPackageInfos[0].SlotItemInfos[0];
                    if (_firstSlotInfo != null)
                    {
                        _log.Warning("First slot info is received. Downloading.");
                        DownloadFirstSlot();
                    }
                    // In both branches WaitAndOpenFirstSlot polls until the download chain marks
                    // the slot ready, so it can start before or after the wheel of fortune closes.
                    if (hasWofSpins)
                    {
                        _gameController.WofController.OpenWof(WaitAndOpenFirstSlot);
                    }
                    else
                    {
                        WaitAndOpenFirstSlot();
                    }
                }
                else
                {
                    // The wheel of fortune opens with LoadLobby as its callback, while the package
                    // prefabs start loading at the same time. OnePackageHasLoaded skips its own
                    // LoadLobby call while the wheel is open.
                    if (hasWofSpins)
                    {
                        _gameController.WofController.OpenWof(LoadLobby);
                    }
                    LoadSlotPackagePrefab();
                }

                if (_gameController.IsRankChangedOnLogin)
                {
                    // RankBenefits is indexed by the user's rank value, so that value must be a
                    // valid index into the server's list.
                    _gameController.FireRankChanged(_gameController.ClientConfigData.RankBenefits[_gameController.ActiveUser.Rank]);
                }

                _gameController.FireGeneralDataReceived();
            }
            else
            {
                _log.Error("Bad Get LobbyDataRequest");
            }
        }

        #region ONE TIME EVENTS HANDLER

        /// <summary>
        /// Shows a popup that cannot be dismissed while the user has an unclaimed leaderboard
        /// prize. Its single button claims the prize from the server.
        /// </summary>
        private void OnLobbyOpened()
        {
            if (_gameController.ActiveUser.LBPrize != 0)
            {
                string header = "LEADERBOARD REWARD";
                string mainText = string.Format("You have won {0:n0} coins from leaderboard.",
                    _gameController.ActiveUser.LBPrize);
                string button1Text = "COLLECT";
                Action button1Action = () =>
                {
                    // The claim callback closes the active popup whatever the status code, so on
                    // failure LBPrize stays set and the popup returns on the next lobby open.
                    _gameController.LeaderboardController.ClaimPoolPrize(
                        (originalRequest, response) =>
                        {
                            if (response.StatusCode == 200)
                            {
                                JsonReader reader = new JsonReader(response.DataAsText);
                                LeaderboardPrizeDTO leaderboardPrizeData =
                                    JsonMapper.ToObject<LeaderboardPrizeDTO>(reader);
                                long lbPrize = leaderboardPrizeData.lbPrize;

                                // Gold grows by the amount the server returns, not by the local
                                // LBPrize value. For example, 1,000 held plus a server lbPrize of
                                // 500 gives 1,500.
                                _gameController.SetGold(_gameController.GetGold() + lbPrize);
                                _gameController.ActiveUser.LBPrize = 0;
                            }
                            else
                            {
                                _log.Error("ClaimRetentionReward returned: " + response.StatusCode);
                            }

                            if (Nav.Popup.ActivePopupView != null)
                            {
                                Nav.Popup.ActivePopupView.ClosePopup();
                            }
                        });
                };

                // IsCloseable is false, so the collect button is the only way out of this popup.
                Nav.Popup.Register(
                    new GeneralInfoParams
                    {
                        Header = header,
                        MainText = mainText,
                        Button1Text = button1Text,
                        IsCloseable = false,
                        Button1Action = button1Action
                    });
            }

        }

        #endregion

        #region FIRST TIME

        private SlotItemInfo _firstSlotInfo;
        private SlotMachineDTO _firstSlotDto;
        private GameObject _firstSlotGo;
        private bool _firstSlotReady;

        /// <summary>
        /// Starts the polling coroutine through CoroutineController instead of on this component.
        /// </summary>
        private void WaitAndOpenFirstSlot()
        {
            CoroutineController.Instance.StartChildCoroutine(WaitAndOpenFirstSlotCoroutine());
        }

        /// <summary>
        /// Checks _firstSlotReady every 0.1 seconds and then hands the stored info, DTO and prefab
        /// to ChangeSlotMachine. If the chain never sets the flag, it keeps polling.
        /// </summary>
        IEnumerator WaitAndOpenFirstSlotCoroutine()
        {
            while (!_firstSlotReady)
            {
                yield return new WaitForSeconds(0.1f);
            }
            _log.Write("ChangeSlot", "WaitAndOpenFirstSlotCoroutine");
            _gameController.ChangeSlotMachine(_firstSlotInfo, _firstSlotDto, _firstSlotGo);
            _gameController.WillLoadEgyptAtStart = false;
        }


        /// <summary>
        /// First step of the first-slot chain: bundle download, then slot details, then slot load.
        /// Each step subscribes to the next SlotLoader event.
        /// </summary>
        private void DownloadFirstSlot()
        {
            SlotLoader.Instance.SlotABDownloadHasFinished += FirstSlotIsDownloaded;
            SlotLoader.Instance.StartDownloadSlot(_firstSlotInfo);
        }

        /// <summary>
        /// SlotLoader reports downloads for any slot, so this handler waits for the first slot's Id
        /// and stays subscribed until that one arrives.
        /// </summary>
        private void FirstSlotIsDownloaded(SlotItemInfo slotItemInfo)
        {
            if (slotItemInfo.Id == _firstSlotInfo.Id)
            {
                _log.Warning("SlotItemInfo READY -> Start Downloading DTO");
                SlotLoader.Instance.SlotABDownloadHasFinished -= FirstSlotIsDownloaded;
                SlotLoader.Instance.SlotDetailsReceived += InstanceOnSlotDetailsReceived;
                SlotLoader.Instance.DownloadSlotDetails(slotItemInfo.Id);
            }
        }

        /// <summary>
        /// Unsubscribes on the first details event whatever slot it is for. A null DTO ends the
        /// chain here, so _firstSlotReady stays false.
        /// </summary>
        private void InstanceOnSlotDetailsReceived(SlotMachineDTO slotMachineDto)
        {
            SlotLoader.Instance.SlotDetailsReceived -= InstanceOnSlotDetailsReceived;
            if(slotMachineDto == null)
                return;
            _log.Warning("SlotMachineDTO READY -> Start Loading");
            _firstSlotDto = slotMachineDto;
            SlotLoader.Instance.SlotLoadHasFinished += InstanceOnSlotLoadHasFinished;
            SlotLoader.Instance.StartLoadSlot(_firstSlotInfo);
        }

        /// <summary>
        /// Like the download handler, this ignores loads of other slots and unsubscribes only when
        /// the first slot's Id comes back.
        /// </summary>
        private void InstanceOnSlotLoadHasFinished(SlotItemInfo slotItemInfo, SlotMachineDTO slotMachineDto, GameObject scenePrefab)
        {
            if(slotItemInfo.Id != _firstSlotInfo.Id)
                return;
            SlotLoader.Instance.SlotLoadHasFinished -= InstanceOnSlotLoadHasFinished;
            _log.Write("Slot load has FINISHED for Id: " + slotItemInfo.Id, "SlotLoadHasFinished");
            _firstSlotGo = scenePrefab;
            _firstSlotReady = true;
            // The package prefab chain starts only after the first slot has loaded, which on a
            // first login is the only call to LoadSlotPackagePrefab.
            LoadSlotPackagePrefab();
        }

        #endregion


        public GameObject SpecialDealAd;
        public GameObject WelcomeOfferAd;
        
        public void OnSpecialDealClicked()
        {
            _gameController.CampaignController.ShowSpecialDeal();
        }

        public void OnWelcomeOfferClicked()
        {
            _gameController.CampaignController.ShowWelcomeOffer();
        }

        /// <summary>
        /// Turns the coin particle on. HideBouncingCoins only stops emission and leaves the object
        /// active.
        /// </summary>
        public void ShowBouncingCoins()
        {
            BouncingCoinsParticle.gameObject.SetActive(true);
            BouncingCoinsParticle.emit = true;
        }
        /// <summary>
        /// Does nothing while a collect animation is running. The 5-second step in
        /// CollectBouncingCoins stops emission itself when it ends.
        /// </summary>
        public void HideBouncingCoins()
        {
            if(_bouncingCoinsInAnimation)
                return;
            BouncingCoinsParticle.emit = false;
        }

        /// <summary>
        /// True from CollectBouncingCoins until its 5-second reset, so HideBouncingCoins cannot cut
        /// the animation short.
        /// </summary>
        bool _bouncingCoinsInAnimation = false;

        /// <summary>
        /// Timeline: at 0 s the first manipulator is turned on, at 1.5 s emission rate drops to 0,
        /// and at 5 s the manipulator is turned off, the rate goes back to 1, emission stops and
        /// the flag clears. The particle system must have at least one manipulator.
        /// </summary>
        public void CollectBouncingCoins()
        {
            _gameController.AudioController.PlayAudioClip(AudioClipType.Effect, HourlyBonusAudioClip, false);

            BouncingCoinsParticle.manipulators[0].enabled = true;
            _bouncingCoinsInAnimation = true;
            _gameController.DoAfterGivenTime(1.5f, ()=>
            {
                BouncingCoinsParticle.emissionRate = 0;
            });

            _gameController.DoAfterGivenTime(5f, ()=>
            {
                BouncingCoinsParticle.manipulators[0].enabled = false;
                BouncingCoinsParticle.emissionRate = 1;
                BouncingCoinsParticle.emit = false;
                _bouncingCoinsInAnimation = false;
            });
        }

        #region SNAP

        /// <summary>
        /// Switches between the lobby and VIP rooms. If the user's rank has no VIP room, it opens a
        /// popup instead of switching.
        /// </summary>
        public void ToggleVip()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();

            if (!_gameController.CurrentRankBenefits.IsVipRoomAvailable)
            {
                // Monthly subscribers whose rank has no VIP room go to the profile popup instead
                // of the VIP offer.
                if (_gameController.ActiveUser.HasActiveMonthlySubscription)
                {
                    _gameController.TopPanelController.ShowProfilePopup(1);
                    return;
                }

                // The button stays disabled until VIPPopupOnClosed sees the VIP popup close, so
                // repeated taps cannot register the popup again.
                VipRoomButton.interactable = false;
                Nav.Popup.Register(new NavParams(ContentType.VIP, NavigationType.Popup)
                {
                    OpenCallback = () =>
                    {
                        GameController.Instance.VipController.Header.SetActive(true);
                        GameController.Instance.VipController.Background.SetActive(true);
                    },
                    CloseCallback = (active) =>
                        {
                            _gameController.VipController.Header.SetActive(false);
                            _gameController.VipController.Background.SetActive(false);
                        }
                });
                // Subscribed each time the VIP popup opens; VIPPopupOnClosed removes it on the
                // matching close.
                Nav.Popup.Closed += VIPPopupOnClosed;
                return;
            }

            IsVip = !IsVip;
            // OnRefresh is static and AfterRefresh is added on every toggle. Any removal of this
            // handler happens outside this class.
            global::View.LobbyScroll.OnRefresh += _gameController.LobbyScroll.AfterRefresh;
            _gameController.LobbyScroll.SwitchVIP();
            // Returns the package container to the origin, so the new room starts from its first
            // item.
            SlotPackageContainer.transform.localPosition = new Vector3(0, 0, 0);
            SetVip(IsVip);
            
        }

        /// <summary>
        /// Other popups closing on the same event are ignored. Only the VIP popup's close removes
        /// this handler and re-enables the button.
        /// </summary>
        private void VIPPopupOnClosed(ContentType contentType)
        {
            if(contentType != ContentType.VIP)
                return;
            Nav.Popup.Closed -= VIPPopupOnClosed;
            VipRoomButton.interactable = true;
        }

        /// <summary>
        /// Shows the button for the room that is not current. If the scroll has a list, it also
        /// animates every slot in it using the argument 0.1.
        /// </summary>
        private void SetVip(bool isVip)
        {
            LobbyRoomButton.gameObject.SetActive(isVip);
            VipRoomButton.gameObject.SetActive(!isVip);

            if(_gameController.LobbyScroll.CurrentList == null)
                return;
            foreach (global::View.LobbyItem item in _gameController.LobbyScroll.CurrentList)
            {
                if(item.Slot != null)
                    item.Slot.Animate(0.1f);
            }
        }

        #endregion


        #region SCROLL

        /// <summary>
        /// Called once both prefabs have loaded. It fills SlotPackages and the scroll's VIP and
        /// non-VIP item lists from SlotPackageInfos.
        /// </summary>
        private void StartLoadPackages()
        {
            if (SlotPackages == null)
                SlotPackages = new List<SlotPackage>();
            SlotPackages.Clear();

            // Creates a pool for the item prefab before any LobbyItem that uses it is created.
            PanObjectPoolManager.CreatePool(SlotItemPrefab, 5);
            foreach (SlotPackageInfo info in SlotPackageInfos)
            {
                // A package is instantiated, and its items sorted into the VIP and non-VIP lists,
                // only while _slotPackage is null. Because the field persists, later infos and
                // later calls reuse that one instance.
                if(_slotPackage == null)
                {
                    _slotPackage = Instantiate(_slotPackagePrefab).GetComponent<SlotPackage>();
                    foreach (SlotItemInfo slotInfo in info.SlotItemInfos)
                    {
                        if (slotInfo.IsVip)
                            _gameController.LobbyScroll.LobbyVipItemList.Add(new global::View.LobbyItem(SlotItemPrefab, LobbyItemType.Slot, slotInfo, _slotPackage));
                        else
                            _gameController.LobbyScroll.LobbyNonVipItemList.Add(new global::View.LobbyItem(SlotItemPrefab, LobbyItemType.Slot, slotInfo, _slotPackage));
                    }
                    _slotPackage.PackageHasLoaded = OnePackageHasLoaded;
                    _slotPackage.transform.SetParent(Viewport, false);
                    _slotPackage.transform.localScale = Vector3.one;
                }

                // SetPackageInfo runs for every info. SlotPackages gets one entry per info, all
                // pointing to the same _slotPackage.
                _slotPackage.SetPackageInfo(info, SlotItemPrefab);
                SlotPackages.Add(_slotPackage);
            }
        }

        /// <summary>
        /// The lobby counts as ready as soon as any package reports loaded. LoadLobby runs
        /// automatically only outside first login, only while the wheel of fortune is closed and
        /// only when no earlier LoadLobby waits for this signal (that one runs from LobbyReady).
        /// </summary>
        public void OnePackageHasLoaded()
        {
            _packagesLoaded = true;

            SetVip(IsVip);
            
            IsLobbyReady = true;
            // The flag is read and cleared before LobbyReady is raised. If a waiting LoadLobby
            // exists, only this signal skips the direct call; later signals with no waiter call
            // LoadLobby directly when the other conditions hold.
            var lobbyAwaited = _isLobbyAwaited;
            _isLobbyAwaited = false;
            if (LobbyReady != null)
                LobbyReady(true);

            if(!_gameController.IsFirstTime && !_gameController.WofController.IsOpened && !lobbyAwaited)
                LoadLobby();
        }

        #endregion


        /// <summary>
        /// Finds the first lobby item whose info name matches exactly and returns its slot
        /// component, or null if there is no match.
        /// </summary>
        public SlotItem FindSlotByName(string name)
        {
            LobbyItem item = _gameController.LobbyScroll.GetAllSlots.Find(lobbyItem => lobbyItem.ItemInfo.Name == name);
            return item != null ? item.Slot : null;
        }

        /// <summary>
        /// Opens a slot by name. It handles three cases: the slot is in the current room, it is
        /// downloaded but in the other room, or it is not downloaded yet.
        /// </summary>
        public void LaunchSlot(string name)
        {
            LobbyItem slot = _gameController.LobbyScroll.GetAllSlots.Find(item => item.ItemInfo.Name == name);
            if (slot == null)
            {
                _log.Error(string.Format("{0} is not a valid slot name.", name));
                return;
            }
            if (!slot.ItemInfo.IsReady)
            {
                _log.Error(string.Format("{0} is not ready, can not open that slot.", name));
                return;
            }

            _log.Write(string.Format("{0} isVip: {1}, Currently in vip lobby: {2}", name, slot.ItemInfo.IsVip, IsVip));

            // TryOpenSlot is used only when the slot's VIP flag matches the room on screen.
            // Otherwise the slot is loaded here and opened directly.
            if (IsVip == slot.ItemInfo.IsVip)
            {
                slot.Slot.TryOpenSlot(true);
                return;
            }

            _log.Error(string.Format("{0} is not present in current lobby.", name));
            // A slot that is already downloaded skips the download popup and goes straight to the
            // details-and-load sequence.
            if (slot.Slot.IsDownloaded)
            {
                LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenSlot);
                LoadingController.Instance.StartConnectionCheckAtLoadingCoroutine();
                CoroutineController.Instance.StartCoroutine(StartOpeningSequence(slot));
                return;
            }

            // The loading screen is hidden so the download popup can be seen. When the user
            // confirms, it is shown again.
            if (LoadingController.Instance.IsActive)
                LoadingController.Instance.HideLoading(true);

            Action<SlotItemInfo> abDownloadFinishCallback = null;
            // Declared as null first so the lambda can unsubscribe itself, once this slot's
            // download (not another slot's) has finished.
            abDownloadFinishCallback = downloadedSlotInfo =>
            {
                if (downloadedSlotInfo.Id != slot.ItemInfo.Id)
                    return;
                SlotLoader.Instance.SlotABDownloadHasFinished -= abDownloadFinishCallback;
                _log.Warning(string.Format("{0} has finished downloading.", downloadedSlotInfo.Name));
                LaunchSlot(slot.Slot.Name);
            };

            SkeletonDataAsset slotMachineSkeletonDataAsset;
            Material slotMaterial;
            // Fetches the slot's skeleton asset and material for the download popup's preview.
            SlotExtraUtils.GetSlotMachineSkeletonAnimation(slot.ItemInfo.Id, slot.ItemInfo.IsVip,
                out slotMachineSkeletonDataAsset, out slotMaterial);

            // Nothing downloads until the popup closes with true. After the download, the callback
            // calls LaunchSlot again, and since the slot is now downloaded, that call takes the
            // opening-sequence branch.
            Nav.Popup.Register(new DownloadRequiredParams
            {
                SlotName = slot.Slot.Name,
                SkeletonDataAsset = slotMachineSkeletonDataAsset,
                SkeletonAnimationMaterial = slotMaterial,
                CloseCallback = (status) =>
                {
                    if (!status)
                        return;

                    SlotLoader.Instance.SlotABDownloadHasFinished += abDownloadFinishCallback;
                    LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenSlot);
                    LoadingController.Instance.StartConnectionCheckAtLoadingCoroutine();
                    slot.Slot.DownloadSlot();
                }
            });

        }

        /// <summary>
        /// Two phases, each of which subscribes a flag-setting lambda and polls once per frame.
        /// First it requests slot details and stops if they come back null. Then it loads the slot
        /// and stops unless the loaded Id matches.
        /// </summary>
        private IEnumerator StartOpeningSequence(LobbyItem item)
        {
            LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenSlot);
            LoadingController.Instance.StartConnectionCheckAtLoadingCoroutine();

            bool responseReceived = false, success = false;
            // This subscription is a new lambda on each run, so it sees every details event, not
            // only this slot's.
            SlotLoader.Instance.SlotDetailsReceived += slotMachine =>
            {
                responseReceived = true;
                success = slotMachine != null;
            };
            SlotLoader.Instance.DownloadSlotDetails(item.ItemInfo.Id);

            while(!responseReceived)
            {
                yield return null;
            }

            if(!success)
            {
                _log.Error(string.Format("Can not acquire the slot details for {0} ({1}).", item.Slot.Name, item.Slot.Id));
                yield break;
            }

            // Both flags are reset so the second phase waits for its own event.
            success = false;
            responseReceived = false;
            SlotMachineDTO smDto = null;
            GameObject smGo = null;
            SlotLoader.Instance.SlotLoadHasFinished +=
                (itemInfo, slotMachine, go) =>
                {
                    _log.Write("ChangeSlot,SlotLoadHasFinished", "StartOpeningSequence");

                    responseReceived = true;
                    smDto = slotMachine;
                    smGo = go;
                    // The first load event to arrive ends the wait. An event for a different slot
                    // sets success to false and the sequence stops.
                    success = itemInfo.Id == item.ItemInfo.Id;
                };
            SlotLoader.Instance.StartLoadSlot(item.ItemInfo);

            while (!responseReceived)
            {
                yield return null;
            }
            if (!success)
            {
                _log.Error(string.Format("Can not load the game object for {0} ({1}).", item.Slot.Name, item.Slot.Id));
                yield break;
            }
            if(smDto == null)
            {
                _log.Error("aha kafası yarıldı");
            }
            _log.Write("ChangeSlot", "StartOpeningSequence");
            // Uses the DTO and GameObject from the load event, not from the details phase.
            GameController.Instance.ChangeSlotMachine(item.ItemInfo, smDto, smGo);
        }


        #region LOADER

        private SlotPackage _slotPackage;
        private GameObject _slotPackagePrefab;
        
        private LobbyDTO _lobbyDto;

        /// <summary>
        /// First link of the prefab chain: package prefab, then item prefab, then
        /// StartLoadPackages. Each load starts only in the callback of the one before it.
        /// </summary>
        private void LoadSlotPackagePrefab()
        {
            AssetBundleController.Instance.LoadPrefab(_lobbyDto.SlotPackagePrefabAssetBundle, PackagePrefab_ABLoaded);
        }

        /// <summary>
        /// The package prefab must be stored before the item prefab loads, because
        /// StartLoadPackages instantiates it.
        /// </summary>
        private void PackagePrefab_ABLoaded(LoadedAssetBundleInfo loadedAssetBundle)
        {
            _slotPackagePrefab = loadedAssetBundle.GameObject;
            LoadSlotItemPrefab();
        }

        private void LoadSlotItemPrefab()
        {
            AssetBundleController.Instance.LoadPrefab(_lobbyDto.SlotItemPrefabAssetBundle, ItemPrefab_ABLoaded);
        }

        private void ItemPrefab_ABLoaded(LoadedAssetBundleInfo loadedAssetBundle)
        {
            SlotItemPrefab = loadedAssetBundle.GameObject;
            // Rotation is reset before the prefab is pooled and instantiated, so copies made from
            // it start with no rotation.
            SlotItemPrefab.transform.rotation = Quaternion.identity;
            StartLoadPackages();
        }



        /// <summary>
        /// Set by ItemPrefab_ABLoaded. It is the prefab for the pool and for every LobbyItem that
        /// StartLoadPackages creates.
        /// </summary>
        public GameObject SlotItemPrefab;


        #endregion

        /// <summary>
        /// Registers the rate-us page only if a stored close date is more than afterDays old, the
        /// win counter has reached winNumber, the session count equals sessionNumber exactly and
        /// RateUsWillShown is 1 (the default when unset).
        /// </summary>
        private void CheckShouldRateUsOpen(int sessionNumber, int winNumber, int afterDays)
        {
            bool shouldShow = false;
            // With no stored close date, shouldShow stays false and the method returns below
            // without showing anything.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("RateUsClosedDate")))
            {
                string rateUsClosedDate = PlayerPrefs.GetString("RateUsClosedDate");
                DateTime rateUsClosedDateTime = rateUsClosedDate.ToDateTime();
                var timeSinceClosed = DateTime.UtcNow.Subtract(rateUsClosedDateTime);
                // For example, with afterDays at 3, a close 4.5 days ago gives 4.5 > 3, so the
                // popup may show; a close exactly 3 days ago does not.
                shouldShow = timeSinceClosed.TotalDays > afterDays;
            }

            // If both the session threshold and the win threshold are zero or below, the popup is
            // turned off entirely.
            if ((sessionNumber <= 0 && winNumber <= 0) || !shouldShow)
                return;

            // The session check uses equality, so the popup can show only in the session whose
            // count matches the threshold exactly.
            if (WinCounter >= winNumber && _gameController.SessionCount == sessionNumber &&
                PlayerPrefs.GetInt("RateUsWillShown", 1) == 1)
            {
                Nav.Popup.Register(new NavParams(ContentType.VogoRapor, NavigationType.Page)
                {
                    CloseCallback = (result) =>
                    {
                        if (result)
                        {
                            Nav.Popup.Close();
                        }
                    }
                });
            }
        }

    }
}
