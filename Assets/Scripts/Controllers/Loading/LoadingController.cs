/*
 * Drives the full-screen loading overlay and two connectivity watchers. ShowLoading and
 * HideLoading switch the overlay, the GameController circle particle and IsActive, and raise
 * LoadingScreenOpened or LoadingScreenClosed with the loading type. On the initial load,
 * HideLoading may stop at the Facebook connect view, and the postpone or connect buttons finish
 * the hide later. ShowInGameLoading and HideInGameLoading register or close an InGameLoading popup
 * through Nav.Popup instead. A 2-second loop from Start watches reachability until the first
 * connection, and a second 2-second loop, run on CoroutineController, keeps the no-internet
 * overlay up during a load until the network is reachable.
 */
using System;
using System.Collections;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers;
using Assets.Scripts.View.Loading;
using Assets.Scripts.View.Popups;
using BestHTTP;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Controllers.Loading
{
    /// <summary>
    /// Loading overlay for app start, slot entry and lobby return. The instance stays alive across
    /// scene loads because Awake marks this object DontDestroyOnLoad before it starts the "Game"
    /// scene load.
    /// </summary>
    public class LoadingController : MonoBehaviour
    {
        public enum LoadingType
        {
            Initial,
            OpenSlot,
            OpenLobby
        }

        public LoadingType CurrentLoadingType;

        public static LoadingController Instance;
        public View_Loading_FacebookLogin FacebookLoginView;
        public UpdateAvailableDialog UpdateAvailableDialog;

        /// <summary>
        /// True between ShowLoading and a completed HideLoading, and it stays true while the
        /// Facebook connect view holds the overlay.
        /// </summary>
        public bool IsActive;
        private readonly PanLog _log = new PanLog("LoadingController", DebugLevels.Log);
        /// <summary>
        /// Cleared after the first reachable check, so later ticks of the start-up loop return at
        /// once.
        /// </summary>
        private bool _shouldCheckInternetConnection = true;
        /// <summary>
        /// Handle of the loading-time check loop, kept so that a restart or a reachable result can
        /// stop it.
        /// </summary>
        private Coroutine _connectionCheckAtLoadingCoroutine;

        private GameController _gameController;
        /// <summary>
        /// Caches GameController.Instance on the first non-null read; while the instance is null,
        /// every access asks again.
        /// </summary>
        private GameController GameController
        {
            get
            {
                if (_gameController == null) _gameController = GameController.Instance;
                return _gameController;
            }
        }

        /// <summary>
        /// Set when the start-up check shows the no-internet overlay; it decides whether server
        /// version info is fetched once the network returns.
        /// </summary>
        private bool _connectionFailedAtLeastOneTime;
        private bool _internetConnectionEstablished;

        public event Action<LoadingType> LoadingScreenOpened;
        public event Action<LoadingType> LoadingScreenClosed;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Starting as Initial lets the first HideLoading offer the Facebook connect view.
            CurrentLoadingType = LoadingType.Initial;
            SceneManager.LoadSceneAsync("Game");
        }

        private void Start()
        {
            StartCoroutine(CheckInternetConnectionCoroutine());
        }

        public void ShowLoading(LoadingType loadingType)
        {
            _log.Warning("SHOW LOADING!");
            gameObject.SetActive(true);
            CurrentLoadingType = loadingType;
            IsActive = true;
            if (GameController)
                GameController.ParticleController.ShowCircleParticle();
            FacebookLoginView.gameObject.SetActive(false);

            if (LoadingScreenOpened != null)
                LoadingScreenOpened(loadingType);
        }

        public void HideLoading(bool showFacebookConnectView = true)
        {
            _log.Warning("HIDE LOADING START!");
            // When showFacebookConnectView is true on an Initial load and CheckAvailability passes
            // for this user's login count and postpone settings, the overlay stays up and shows
            // the connect view. IsActive and the particle are left unchanged, and
            // LoadingScreenClosed is not raised.
            if (showFacebookConnectView && CurrentLoadingType == LoadingType.Initial &&
                FacebookLoginView.CheckAvailability(GameController.ActiveUser.PlatformUserID,
                    GameController.ClientConfigData.MinLoginCountForFb,
                    GameController.ClientConfigData.FbPostponeDay, GameController.ActiveUser.LastFbPostponeDate))
            {
                FacebookLoginView.InitializeConnectWithFacebookView(GameController.ClientConfigData.FbCoinAmount);
                return;
            }
            _log.Warning("HIDE LOADING FINISH!");
            if (GameController)
                GameController.ParticleController.HideCircleParticle();
            gameObject.SetActive(false);
            IsActive = false;

            // Reports CurrentLoadingType, so a hide finished through the postpone button reports
            // OpenLobby.
            if (LoadingScreenClosed != null)
                LoadingScreenClosed(CurrentLoadingType);
        }

        public void ShowInGameLoading(Action openCallback = null, Action closeCallback = null)
        {
            _log.Write("ShowInGameLoading Start");

            // Does nothing while another popup is on screen. An InGameLoading popup that is
            // already open does not block a new registration.
            if (Nav.Popup.ActivePopupView != null &&
                Nav.Popup.ActivePopupView.ContentType != ContentType.InGameLoading)
                return;
            _log.Write("ShowInGameLoading Start1");

            // The close callback's status is dropped, because callers pass a parameterless Action.
            if (openCallback == null && closeCallback == null)
                Nav.Popup.Register(new InGameLoadingParams());
            else if (openCallback != null && closeCallback == null)
                Nav.Popup.Register(new InGameLoadingParams { OpenCallback = openCallback });
            else if (closeCallback != null && openCallback == null)
                Nav.Popup.Register(new InGameLoadingParams { CloseCallback = status => closeCallback() });
            else if (closeCallback != null && openCallback != null)
                Nav.Popup.Register(new InGameLoadingParams { OpenCallback = openCallback, CloseCallback = status => closeCallback() });
        }

        public void HideInGameLoading()
        {
            _log.Write("Hide Loading Start");

            // Closes only when the in-game loading popup is the active one, so other popups are
            // left alone.
            if (Nav.Popup.ActivePopupView != null &&
                Nav.Popup.ActivePopupView.ContentType == ContentType.InGameLoading)
            {

                Nav.Popup.Close(ContentType.InGameLoading);
            }
        }

        public void PostponeButtonClicked()
        {
            // Switching away from Initial makes the HideLoading in the response skip the Facebook
            // check and really close the overlay.
            CurrentLoadingType = LoadingType.OpenLobby;
            var updateFbPostponeDateRequest = new PanHTTPRequest(new Uri(ConnectionController.UpdateFbPostponeDate),
                HTTPMethods.Post, (request, response) =>
                {
                    HideLoading();
                });
            updateFbPostponeDateRequest.SendRequest(PanRequestTypes.Critical);
        }

        public void ConnectWithFacebookButtonClicked()
        {
            // HideLoading(false) bypasses the connect view, whichever comes first: the login
            // callback or the FacebookOverride popup, whose handler unsubscribes itself.
            _gameController.FacebookController.LoginFacebookWithUserInteraction(status => { HideLoading(false); });
            Nav.Popup.Opened += PopupOnOpened;
        }

        private void PopupOnOpened(ContentType contentType)
        {
            if (contentType != ContentType.FacebookOverride) return;
            Nav.Popup.Opened -= PopupOnOpened;
            HideLoading(false);
        }

        private void CheckInternetConnectionAtStart()
        {
            if (!_shouldCheckInternetConnection) return;
            // Shows the overlay only when it is neither visible nor already waiting for a
            // connection loss, so repeated ticks don't reopen it.
            if (Application.internetReachability == NetworkReachability.NotReachable &&
                GameController.Instance.NoInternetOverlay.gameObject.activeInHierarchy == false &&
                GameController.Instance.NoInternetOverlay.WaitForConnectionLostCoroutine == false)
            {
                _connectionFailedAtLeastOneTime = true;
                GameController.Instance.NoInternetOverlay.Show();
            }
            else if (Application.internetReachability != NetworkReachability.NotReachable &&
                     _internetConnectionEstablished == false)
            {
                StopCoroutine(CheckInternetConnectionCoroutine());
                _internetConnectionEstablished = true;
                // From here the loop keeps ticking but returns at the top of each call.
                _shouldCheckInternetConnection = false;
                GameController.Instance.NoInternetOverlay.Hide();
                // Server version info is requested again only if the start went through at least
                // one offline tick.
                if (_connectionFailedAtLeastOneTime)
                    GameController.GetServerVersionInfo();
            }
        }

        private IEnumerator CheckInternetConnectionCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(2);
                CheckInternetConnectionAtStart();
            }
        }

        public void StartConnectionCheckAtLoadingCoroutine()
        {
            // Stopping the previous handle first keeps a single loop alive across repeated calls.
            CoroutineController.Instance.StopChildCoroutine(_connectionCheckAtLoadingCoroutine);
            _connectionCheckAtLoadingCoroutine = CoroutineController.Instance.StartChildCoroutine(Instance.ConnectionCheckAtLoadingCoroutine());
        }

        private void ConnectionCheckAtLoading()
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Show is called again on each 2-second tick while the network stays unreachable.
                GameController.Instance.NoInternetOverlay.Show();
            }
            else
            {
                // The loop stops itself through its stored handle and deactivates the overlay
                // object directly instead of calling Hide.
                CoroutineController.Instance.StopChildCoroutine(_connectionCheckAtLoadingCoroutine);
                GameController.Instance.NoInternetOverlay.gameObject.SetActive(false);
            }
        }

        private IEnumerator ConnectionCheckAtLoadingCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(2);
                ConnectionCheckAtLoading();
            }
        }
    }
}
