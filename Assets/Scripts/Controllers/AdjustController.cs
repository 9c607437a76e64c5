/*
 * Starts the Adjust SDK, picking its environment from the client environment, then turns game
 * events into Adjust tracking events and posts the install attribution to the game server. Start
 * must run first: it starts the SDK session, requests the Google advertising id and subscribes
 * handlers to level-up, purchase, payment-scene, popup, registration, login and account-conversion
 * events. Each tracking handler maps its event to an AdjustEventType, and TrackEvent looks that
 * type up in EventTokens. Attribution arrives through the SDK callback or on login, and
 * SetAttribution posts it only once _isLoggedIn is set, so a change before login waits for the
 * next LoginSucceeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using BestHTTP;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.View.Popups;

namespace Assets.Scripts.Controllers {
public class AdjustController : MonoBehaviour {
    #region Fields

    /// <summary>
    /// Set true on login and never cleared here; it decides whether a new attribution is posted at
    /// once or deferred.
    /// </summary>
    private bool _isLoggedIn;
    /// <summary>
    /// Latest non-null attribution from the SDK callback, posted later by SetAttributionAfterLogin.
    /// </summary>
    private AdjustAttribution _attribution;
    /// <summary>
    /// Filled asynchronously by OnGoogleAdIdRead; until then it is null and SetAttribution omits
    /// the googleAdId field.
    /// </summary>
    private string _googleAdId;
    private readonly PanLog _log = new PanLog(typeof (AdjustController).Name);

    #endregion Fields

    /// <summary>
    /// Every member needs an entry in EventTokens, or the dictionary lookup in TrackEvent throws
    /// KeyNotFoundException.
    /// </summary>
    public enum AdjustEventType {
        ReachedLv02,
        ReachedLv05,
        ReachedLv10,
        ReachedLv15,
        ReachedLv20,
        ReachedLv30,
        ReachedLv40,
        ReachedLv50,
        UserRegistered,
        PaymentStarted,
        SceneAutoOffer,
        SceneStore,
        SceneOutOfCoins,
        ConvertedToFacebook,
    }

    /// <summary>
    /// Maps each event type to the token given to AdjustEvent; the dictionary is public and
    /// mutable, so entries can be replaced at runtime.
    /// </summary>
    public Dictionary<AdjustEventType, string> EventTokens = new Dictionary<AdjustEventType, string> {
        {AdjustEventType.ReachedLv02, "oxhk5j"},
        {AdjustEventType.ReachedLv05, "47ffmp"},
        {AdjustEventType.ReachedLv10, "2ib2fg"},
        {AdjustEventType.ReachedLv15, "uek8od"},
        {AdjustEventType.ReachedLv20, "52jknu"},
        {AdjustEventType.ReachedLv30, "bc2mmm"},
        {AdjustEventType.ReachedLv40, "6d7rma"},
        {AdjustEventType.ReachedLv50, "timzg0"},
        {AdjustEventType.UserRegistered, "15qefh"},
        {AdjustEventType.PaymentStarted, "7fat9q"},
        {AdjustEventType.SceneAutoOffer, "mpl1j2"},
        {AdjustEventType.SceneStore, "65j6aa"},
        {AdjustEventType.SceneOutOfCoins, "boy1b6"},
        {AdjustEventType.ConvertedToFacebook, "o5r0kj"}
    };

    #region Properties

    /// <summary>
    /// Resolved through the singleton on every access, so GameController.Instance must exist when
    /// Start runs.
    /// </summary>
    private GameController _gameController {
        get { return GameController.Instance; }
    }

    #endregion Properties

    #region Unity Methods

    protected void Start() {
        _log.Write("ADJUST START!");

        AdjustConfig adjustConfig;

        // Release builds report to production with only errors logged; any other environment goes
        // to sandbox with verbose logging.
        if (ClientEnvironmentController.Instance.ClientEnvironment == ClientEnvironment.Release) {
            adjustConfig = new AdjustConfig("YOUR_ADJUST_APP_TOKEN", AdjustEnvironment.Production);
            adjustConfig.setLogLevel(AdjustLogLevel.Error);
        }
        else {
            adjustConfig = new AdjustConfig("YOUR_ADJUST_APP_TOKEN", AdjustEnvironment.Sandbox);
            adjustConfig.setLogLevel(AdjustLogLevel.Verbose);
        }

        // SDK callbacks are routed to AttributionChanged and DeferredDeeplinkCallback; the
        // deferred deep link is allowed to launch, and here it is only logged.
        adjustConfig.setAttributionChangedDelegate(AttributionChanged, "Adjust");
        adjustConfig.setDeferredDeeplinkDelegate(DeferredDeeplinkCallback, "Adjust");
        adjustConfig.setLaunchDeferredDeeplink(true);

        Adjust.start(adjustConfig);

        _log.Write("Get google id");
        // The id comes back later through OnGoogleAdIdRead; a login before that callback posts
        // attribution without googleAdId.
        Adjust.getGoogleAdId(OnGoogleAdIdRead);

        // Each subscription routes one game event to a handler below that ends in TrackEvent,
        // except login, which posts attribution.
        _gameController.LevelController.LevelUp += LevelController_LevelUp;
        StoreController.PurchaseItemStarted += StoreController_PurchaseItemStarted;
        PaymentSceneController.PaymentSceneOpened += PaymentSceneController_PaymentSceneOpened;
        Nav.Popup.Opened += PopupController_ActivePopupChanged;

        _gameController.RegisterSucceeded += GameControllerOnRegisterSucceeded;
        _gameController.LoginSucceeded += GameControllerOnLoginSucceeded;
        FacebookController.ConvertAccountToFacebookCompleted += GameControllerOnConvertAccountToFacebookCompleted;
    }

    #endregion Unity Methods

    #region Events

    /// <summary>
    /// Raised from AttributionChanged with every non-null attribution, before it is logged or
    /// posted.
    /// </summary>
    public static event Action<AdjustAttribution> AttributionHasChanged;

    #endregion Events

    #region Private Methods

    /// <summary>
    /// Only stores and logs the id for later SetAttribution calls.
    /// </summary>
    private void OnGoogleAdIdRead(string googleAdId) {
        _googleAdId = googleAdId;
        _log.Write("Google AdId: " + _googleAdId);
    }

    /// <summary>
    /// Looks up the token for the type and sends an AdjustEvent with no parameters; ReachedLv10,
    /// for example, sends the token mapped to it in EventTokens.
    /// </summary>
    private void TrackEvent(AdjustEventType eventType) {
        _log.Write("Adjust Track Event : " + eventType);
        Adjust.trackEvent(new AdjustEvent(EventTokens[eventType]));
    }

    private void DeferredDeeplinkCallback(string callback) {
        _log.Write("Deeplink: " + callback);
    }

    /// <summary>
    /// A null attribution is dropped without touching _attribution, so an earlier value stays
    /// pending.
    /// </summary>
    private void AttributionChanged(AdjustAttribution attribution) {
        if (attribution == null) return;

        _attribution = attribution;

        if (AttributionHasChanged != null) {
            AttributionHasChanged(attribution);
        }

        _log.Write(string.Format("Attribution Changed: TrackerName: {0}, AdGroup: {1}, AdId: {2}, Campaign: {3}, ClickLabel: {4}, Creative: {5}, Network: {6}, TrackerToken: {7}",
            attribution.trackerName,
            attribution.adgroup,
            attribution.adid,
            attribution.campaign,
            attribution.clickLabel,
            attribution.creative,
            attribution.network,
            attribution.trackerToken
            ));

        // Before login the attribution is held and a one-shot handler waits for the next
        // LoginSucceeded. Several changes while logged out keep one handler, which posts the latest.
        if (_isLoggedIn) {
            SetAttribution(attribution);
        }
        else {
            // Removed first, so the handler is attached once however many changes come.
            _gameController.LoginSucceeded -= SetAttributionAfterLogin;
            _gameController.LoginSucceeded += SetAttributionAfterLogin;
        }
    }

    /// <summary>
    /// Posts whatever attribution the SDK holds right now; before the first callback that may be
    /// null, and SetAttribution then logs an error and sends nothing.
    /// </summary>
    private void GameControllerOnLoginSucceeded(string userId) {
        _isLoggedIn = true;

        SetAttribution(Adjust.getAttribution());

        _log.Write("Adjust -> Set userId: " + _gameController.ActiveUser.UserID);
        // Set as a session callback parameter, so Adjust events sent after login carry the user
        // id.
        Adjust.addSessionCallbackParameter("userId", _gameController.ActiveUser.UserID);
    }

    /// <summary>
    /// Detaches itself first, so it fires for one login only, and posts the stored _attribution
    /// rather than the SDK's current one. On that login GameControllerOnLoginSucceeded also posts,
    /// so the server can receive two requests.
    /// </summary>
    private void SetAttributionAfterLogin(string userId) {
        _gameController.LoginSucceeded -= SetAttributionAfterLogin;
        SetAttribution(_attribution);
    }

    private void SetAttribution(AdjustAttribution attribution) {
        _log.Warning("Setting Adjust Attribution!");

        if (attribution == null) {
            _log.Error("Attribution is NULL!");
            return;
        }

        // Each field is added only when non-empty, so the server gets a subset, such as just adid
        // and network when the rest are blank.
        var request = new PanHTTPRequest(new Uri(ConnectionController.SetAttribution), HTTPMethods.Post, SetAttributionRequestFinished);

        if (!string.IsNullOrEmpty(attribution.adid))
            request.AddField("adid", attribution.adid);

        if (!string.IsNullOrEmpty(attribution.adgroup))
            request.AddField("adgroup", attribution.adgroup);

        if (!string.IsNullOrEmpty(attribution.campaign))
            request.AddField("campaign", attribution.campaign);

        if (!string.IsNullOrEmpty(attribution.creative))
            request.AddField("creative", attribution.creative);

        if (!string.IsNullOrEmpty(attribution.network))
            request.AddField("network", attribution.network);

        if (!string.IsNullOrEmpty(attribution.trackerToken))
            request.AddField("trackerToken", attribution.trackerToken);

        if (!string.IsNullOrEmpty(_googleAdId))
            request.AddField("googleAdId", _googleAdId);

        // Sent with the Critical request type; SetAttributionRequestFinished only logs the result.
        request.SendRequest(PanRequestTypes.Critical);
    }

    /// <summary>
    /// Any outcome other than a response with status 200, a null response included, counts as
    /// failure and is only logged, with no retry here.
    /// </summary>
    private void SetAttributionRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {
        if (response != null && response.StatusCode == 200) {
            _log.Write("Set referrer completed!");
        }
        else {
            _log.Error("Set referrer FAILED");
        }
    }

    /// <summary>
    /// Tracked whatever the value of isSuccessful.
    /// </summary>
    private void GameControllerOnConvertAccountToFacebookCompleted(bool isSuccessful) {
        TrackEvent(AdjustEventType.ConvertedToFacebook);
    }

    private void GameControllerOnRegisterSucceeded(string userId) {
        TrackEvent(AdjustEventType.UserRegistered);
    }

    /// <summary>
    /// Only the exact new level is checked, so a jump from 4 to 6 passes over 5 and tracks nothing;
    /// levels not listed are ignored.
    /// </summary>
    private void LevelController_LevelUp(int level, int oldLevel) {
        switch (level) {
            case 2:
                TrackEvent(AdjustEventType.ReachedLv02);
                break;
            case 5:
                TrackEvent(AdjustEventType.ReachedLv05);
                break;
            case 10:
                TrackEvent(AdjustEventType.ReachedLv10);
                break;
            case 15:
                TrackEvent(AdjustEventType.ReachedLv15);
                break;
            case 20:
                TrackEvent(AdjustEventType.ReachedLv20);
                break;
            case 30:
                TrackEvent(AdjustEventType.ReachedLv30);
                break;
            case 40:
                TrackEvent(AdjustEventType.ReachedLv40);
                break;
            case 50:
                TrackEvent(AdjustEventType.ReachedLv50);
                break;
        }
    }

    /// <summary>
    /// Every purchase start is tracked the same way, whatever productType is.
    /// </summary>
    private void StoreController_PurchaseItemStarted(ProductType productType) {
        TrackEvent(AdjustEventType.PaymentStarted);
    }

    /// <summary>
    /// InGame counts as the out-of-coins screen; any other place counts as the store.
    /// </summary>
    private void PaymentSceneController_PaymentSceneOpened(PaymentPlace place) {
        if (place == PaymentPlace.InGame) {
            TrackEvent(AdjustEventType.SceneOutOfCoins);
        }
        else {
            TrackEvent(AdjustEventType.SceneStore);
        }
    }

    /// <summary>
    /// Tracks SceneAutoOffer only for the four offer popups and only when the active popup yields a
    /// product; a failing cast, index access or null member throws into the catch, which logs it.
    /// </summary>
    private void PopupController_ActivePopupChanged(ContentType contentType) {
        StoreProductExt storeProduct = null;

        try {
            switch (contentType) {
                case ContentType.SpecialDeal:
                    var sdp = (SpecialDealPopup)Nav.Popup.ActivePopupView;
                    storeProduct = sdp.StoreProduct;
                    break;
                case ContentType.WelcomeOffer:
                    var wop = (WelcomeOfferPopup) Nav.Popup.ActivePopupView;
                    // Takes the first offer item's product; an empty OfferItems throws and ends in
                    // the catch.
                    storeProduct = wop.OfferItems[0].StoreProduct;
                    break;
                case ContentType.SubscriptionPromotion:
                    var spp = (SubscriptionPromotionPopup)Nav.Popup.ActivePopupView;
                    storeProduct = spp.SubscriptionItem.SubscriptionProduct;
                    break;
                case ContentType.ExtraSpin:
                    var esp = (ExtraSpinPopup)Nav.Popup.ActivePopupView;
                    storeProduct = esp.StoreProduct;
                    break;
            }

            if (storeProduct != null) {
                TrackEvent(AdjustEventType.SceneAutoOffer);
            }
        }
        catch (Exception ex) {
            _log.Error("Present Offer Screen Error: " + ex);
        }
    }

    #endregion Private Methods
}
}
