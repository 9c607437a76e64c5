/*
 * Wraps one PanFB instance in a lazily created singleton that gives the rest of the game Facebook
 * login, publish-permission reauthorization, Open Graph action sharing, link sharing and friend
 * invitations. Asynchronous PanFB results come back through one-shot event handlers. Each handler
 * unsubscribes itself and then runs a stored callback, so each operation keeps only its most
 * recent callback. Share flows set CurrentFacebookShareType first, and the result handlers read it
 * to tag FacebookShareCompleted. Open Graph shares wait for the window flow controller's idle
 * semaphore before posting. A declined publish permission stops further asking until more than
 * three whole days have passed.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanLog;
using CodeStage.AntiCheat.ObscuredTypes;
using com.adjust.sdk;
using Facebook.MiniJSON;
using Facebook.Unity;
using SlotExtraLibrary.Models.OpenGraph;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class SocialController
    {
        #region DELEGATES

        public event Action<bool, FacebookShareTypes> FacebookShareStarted;
        public event Action<bool, string, FacebookShareTypes> FacebookShareCompleted;
        public event Action Initialized;

        #endregion

        #region PROPERTIES

        public PanFB PanFB;
        public AccessToken AccessToken { get { return PanFB.GetAccessToken(); } }
        public bool IsLoggedIn { get { return PanFB.IsLoggedIn(); } }

        /// <summary>
        /// Stored through ObscuredPrefs, so the flag persists between sessions and reads false when
        /// it was never set.
        /// </summary>
        public bool IsFacebookUser
        {
            get { return ObscuredPrefs.GetBool("IsFacebookUser", false); }
            set { ObscuredPrefs.SetBool("IsFacebookUser", value); }
        }

        /// <summary>
        /// Stays false from construction until PanFB reports that initialization has completed;
        /// subscribe to Initialized to learn when it changes.
        /// </summary>
        public bool IsInitialized { get { return _isInitialized; } }

        public FacebookUserProfile Profile { get { return PanFB.Profile; } }
        public string FacebookUserID { get { return PanFB.FacebookUserId; } }
        public bool FacebookUserHasEmailPermission { get { return PanFB.HasEmailPermission; } }
        public bool FacebookUserHasPublishPermission { get { return PanFB.HasPublishPermission; } }
        /// <summary>
        /// Set at the start of each share and read by both OnActionShared overloads, so a result is
        /// tagged with whatever share type is current when it arrives.
        /// </summary>
        public FacebookShareTypes CurrentFacebookShareType { get; set; }
        /// <summary>
        /// Request texts keyed by request type; InviteFriends reads the SendInvitation entry, so
        /// removing it makes invitations throw KeyNotFoundException.
        /// </summary>
        public Dictionary<FacebookRequestTypes, FacebookRequestOpenGraph> FacebookRequestOpenGraphs = new Dictionary<FacebookRequestTypes, FacebookRequestOpenGraph>
        {
            { FacebookRequestTypes.SendInvitation, new FacebookRequestOpenGraph { RequestName = "Come to join me!", RequestDesc = "Spin and win BIG!"} }
        };

        #endregion

        #region FIELDS

        /// <summary>
        /// Holds only the callback of the latest pending reauthorization or login; a second call
        /// before completion replaces the first callback.
        /// </summary>
        private Action<bool> _actionToInvokeAfterReauthorizeWithPublishPermission;
        private Action<bool> _actionToInvokeAfterFBLogin;
        /// <summary>
        /// Passed as the filters argument of every invitation request.
        /// </summary>
        private List<object> _filters = new List<object>() { "app_non_users" };
        private bool _isInitialized;
        private readonly PanLog _log = new PanLog(typeof (SocialController).Name, DebugLevels.Log);
        private static SocialController _instance;

        #endregion

        #region INITIALIZATION

        private SocialController()
        {
            _isInitialized = false;
            PanFB.InitializationCompleted += PanFbOnInitializationCompleted;
            PanFB = new PanFB();
            _log.Write("PanFB constructer done. Registering to PanFB.InitializationCompleted", "");
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call;
        /// the constructor is private, so this is the only way to obtain one.
        /// </summary>
        public static SocialController Initialize()
        {
            if (_instance == null)
            {
                _instance = new SocialController();
            }
            return _instance;
        }

        /// <summary>
        /// Sets the flag before notifying listeners, so handlers of Initialized already see
        /// IsInitialized as true.
        /// </summary>
        private void PanFbOnInitializationCompleted()
        {
            _log.Warning("PanFbOnInitializationCompleted", "");
            _isInitialized = true;
            if (Initialized != null) Initialized();
        }
        
        #endregion

        #region Reauthorize PUBLISH OPERATIONS

        /// <summary>
        /// Stores the callback and subscribes the completion handler before asking PanFB, so a
        /// result raised during the request call is still caught.
        /// </summary>
        public void ReauthorizeWithPublishPermission(Action<bool> actionToInvoke = null)
        {
            _actionToInvokeAfterReauthorizeWithPublishPermission = actionToInvoke;
            PanFB.ReauthorizedCompleted += SocialController_ReauthorizedCompleted;
            PanFB.ReauthorizeWithPublishPermissions();
        }

        /// <summary>
        /// Unsubscribes first so one request invokes the stored callback once; the callback field
        /// itself is left as it is, not cleared.
        /// </summary>
        private void SocialController_ReauthorizedCompleted(bool isSuccess)
        {
            PanFB.ReauthorizedCompleted -= SocialController_ReauthorizedCompleted;
            if (_actionToInvokeAfterReauthorizeWithPublishPermission != null) _actionToInvokeAfterReauthorizeWithPublishPermission(isSuccess);
        }

        #endregion

        #region SHARE OPERATIONS

        /// <summary>
        /// True only when logged in, the id is non-empty and it equals the current Facebook user
        /// id; a logged-out session returns false even for a matching id.
        /// </summary>
        public bool IsCorrectUser(string platformUserId)
        {
            _log.Warning("IsCorrectUser -> platformUserId: " + platformUserId + ", FacebookUserId: " + FacebookUserID + ", IsLoggedIn: " + IsLoggedIn);
            return IsLoggedIn && !string.IsNullOrEmpty(platformUserId) && FacebookUserID == platformUserId;
        }

        /// <summary>
        /// Maps the Open Graph type to an ogType value and a query parameter name, then builds the
        /// action URL from input[0], so at least one input is needed. For example, BigWin with
        /// "5000" yields FBOpenGraphUrl?ogType=bigWin&amp;ogWinAmount=5000. Types not listed return
        /// without sharing.
        /// </summary>
        public void StartFacebookShareAction(OpenGraphTypes type, params string[] input)
        {
            var ogType = string.Empty;
            var inputType = string.Empty;
            switch (type)
            {
                case OpenGraphTypes.LevelUp:
                    ogType = "levelUp";
                    inputType = "ogReachedLvl";
                    break;
                case OpenGraphTypes.BigWin:
                    ogType = "bigWin";
                    inputType = "ogWinAmount";
                    break;
                case OpenGraphTypes.UnlockedSlot:
                    ogType = "unlockedSlot";
                    inputType = "ogUnlockedSlot";
                    break;
                case OpenGraphTypes.Jackpot:
                    ogType = "jackpot";
                    inputType = "ogWinAmount";
                    break;
                case OpenGraphTypes.BonusGame:
                    ogType = "bonusGame";
                    inputType = "ogWinAmount";
                    break;
                    case OpenGraphTypes.Gamble:
                    ogType = "gamble";
                    inputType = "ogWinAmount";
                    break;
                case OpenGraphTypes.WOF:
                    ogType = "wof";
                    inputType = "ogWinAmount";
                    break;
                default:
                    return;
            }
            
            var windowSemaphore = (int)WindowSemaphoreFlags.NotEngagedWithAnyAction;
            var windowFlowController = GameController.Instance.WindowFlowController;
            // Declared as null first so the lambda can refer to itself and unregister after it
            // runs. It runs at once if the NotEngagedWithAnyAction semaphore is already down,
            // otherwise the next time that semaphore goes down.
            Action shareActionDelegate = null;
            shareActionDelegate = () => {
                var parameters = new Dictionary<string, string>
                    {
                        { "victory", string.Format("{0}?ogType={1}&{2}={3}", ConnectionController.FBOpenGraphUrl, ogType, inputType, input[0]) },
                        { "fb:explicitly_shared", "true" }
                    };
			    ShareAction(parameters);
                windowFlowController.UnregisterFromSemaphoreDown(windowSemaphore, shareActionDelegate);
             };
            if (windowFlowController.IsSemaphoreDown(windowSemaphore))
                shareActionDelegate();
            else
                windowFlowController.RegisterToSemaphoreDown(windowSemaphore, shareActionDelegate);
        }

        /// <summary>
        /// Fires FacebookShareStarted before any permission check, so listeners see a start even
        /// when the share is then skipped or waits on reauthorization.
        /// </summary>
        private void ShareAction(Dictionary<string, string> parameters)
        {
            CurrentFacebookShareType = FacebookShareTypes.ShareAction;

            FireFacebookShareStarted(true, CurrentFacebookShareType);
            _log.Write("Sharing Type > " + CurrentFacebookShareType);

            if (!FacebookUserHasPublishPermission)
            {
                if (ObscuredPrefs.HasKey("PermissionAskedDate"))
                {
                    // The date is written only after a declined reauthorization. TimeSpan.Days
                    // counts whole days, so a gap of 3 days 20 hours gives 3 and the ask is
                    // skipped, while 4 days lets it through.
                    var lastTimeAsked = DateTime.Parse(ObscuredPrefs.GetString("PermissionAskedDate"));
                    var totalDaysSinceLastAsked = DateTime.UtcNow.Subtract(lastTimeAsked).Days;

                    if (totalDaysSinceLastAsked > 3)
                    {
                        _log.Write(totalDaysSinceLastAsked + " Day Passed Since Last Permission Asked. So Ask Once More For > " + CurrentFacebookShareType);
                    }
                    else
                    {
                        _log.Write("Already Asked " + totalDaysSinceLastAsked + " Day Ago Permission For > " + CurrentFacebookShareType);
                        return;
                    }
                }

                // On success the method calls itself again with the same parameters, and if the
                // permission was granted it then takes the publish branch. On failure it records
                // the current UTC time, which starts the cooldown.
                ReauthorizeWithPublishPermission(isSuccess =>
                {
                    if (!isSuccess)
                    {
                        ObscuredPrefs.SetString("PermissionAskedDate", DateTime.UtcNow.ToString());
                        return;
                    }
                    
                    ShareAction(parameters);
                });
            }
            else
            {
                PanFB.ShareAction(parameters, OnActionShared);
            }
        }

        /// <summary>
        /// Unlike ShareAction, this does not fire FacebookShareStarted or check publish permission;
        /// the result goes to OnActionShared.
        /// </summary>
        public void ShareOnWall(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null)
        {
            CurrentFacebookShareType = FacebookShareTypes.ShareOnWall;

            PanFB.ShareLink(contentURL, contentTitle, contentDescription, photoURL, OnActionShared);
        }

        /// <summary>
        /// Counts as failure a null result, an error, a RawResult that does not deserialize to a
        /// non-empty dictionary, or any "cancelled" key. Otherwise the first key found among "id",
        /// "post_id" and "postId" supplies the id reported as success, and a payload with none of
        /// these keys fails.
        /// </summary>
        public void OnActionShared(IShareResult result)
        {
            if (result == null || !string.IsNullOrEmpty(result.Error))
            {
                FireFacebookShareCompleted(false, string.Empty, CurrentFacebookShareType);
            }
            else
            {
                var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                object temp;
                if (dictionary == null || dictionary.Count <= 0 || dictionary.TryGetValue("cancelled", out temp))
                {
                    FireFacebookShareCompleted(false, string.Empty, CurrentFacebookShareType);
                }
                else if (dictionary.TryGetValue("id", out temp) || dictionary.TryGetValue("post_id", out temp) || dictionary.TryGetValue("postId", out temp))
                {
                    FireFacebookShareCompleted(true, temp.ToString(), CurrentFacebookShareType);
                }
                else
                {
                    FireFacebookShareCompleted(false, string.Empty, CurrentFacebookShareType);
                }
            }
        }

        /// <summary>
        /// Uses the same decision rules as the IShareResult overload for Graph API responses,
        /// logging the error or success before deciding.
        /// </summary>
        public void OnActionShared(IGraphResult result)
        {
            if (result == null || !string.IsNullOrEmpty(result.Error))
            {
                _log.Error("FB SHARE RESULT -> ERROR: " + (result == null ? string.Empty : result.Error));

                FireFacebookShareCompleted(false, string.Empty, CurrentFacebookShareType);
            }
            else
            {
                _log.Error("FB SHARE RESULT -> SUCCESS");

                var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                object temp;
                if (dictionary == null || dictionary.Count <= 0 || dictionary.TryGetValue("cancelled", out temp))
                {
                    FireFacebookShareCompleted(false, string.Empty, CurrentFacebookShareType);
                }
                else if (dictionary.TryGetValue("id", out temp) || dictionary.TryGetValue("post_id", out temp) || dictionary.TryGetValue("postId", out temp))
                {
                    FireFacebookShareCompleted(true, temp.ToString(), CurrentFacebookShareType);
                }
                else
                {
                    FireFacebookShareCompleted(false, string.Empty, CurrentFacebookShareType);
                }
            }
        }

        /// <summary>
        /// Only logs when the user is not logged in. Otherwise it sends an app request built from
        /// the SendInvitation texts, and the result goes only to the optional callback, never to
        /// the share events.
        /// </summary>
        public void InviteFriends(FacebookDelegate<IAppRequestResult> callbackDelegate = null)
        {
            if (!IsLoggedIn)
            {
                _log.Error("User is NOT logged in.");
                return;
            }
            PanFB.AppRequest(FacebookRequestOpenGraphs[FacebookRequestTypes.SendInvitation].RequestDesc, FacebookRequestOpenGraphs[FacebookRequestTypes.SendInvitation].RequestName, callbackDelegate, filters: _filters);
        }

        #endregion

        #region LOGIN OPERATIONS

        public void Logout()
        {
            PanFB.LogOut();
        }

        /// <summary>
        /// The completion handler is subscribed only when a callback is given, so a call without
        /// one gets no failure cleanup. A full login runs when the user is not logged in or has no
        /// token; otherwise only the email permission is checked.
        /// </summary>
        public void LoginWithFacebook(Action<bool> actionToInvoke = null)
        {
            _log.Warning("LoginWithFacebook @ SocialController.cs:319");

            if (actionToInvoke != null)
            {
                _actionToInvokeAfterFBLogin = actionToInvoke;
                PanFB.LoggedInCompleted += SocialController_FBLoggedInCompleted;
            }

            _log.Warning(string.Format("IsLoggedIn: {0}, AccessToken: {1} @ SocialController.cs:326", IsLoggedIn, AccessToken == null));

            if (!IsLoggedIn || AccessToken == null)
            {
                _log.Warning("PanFB.LogIn @ SocialController.cs:329");

                PanFB.LogIn();
            }
            else
            {
                _log.Warning("PanFB.CheckEmailPermission @ SocialController.cs:334");

                PanFB.CheckEmailPermission();
            }
        }

        /// <summary>
        /// On failure it signs out of the Facebook SDK if still signed in, asks the user controller
        /// to delete the stored platform id when the active user has one, and then reports false to
        /// the stored callback.
        /// </summary>
        private void SocialController_FBLoggedInCompleted(bool isSuccessful)
        {
            _log.Warning("SocialController_FBLoggedInCompleted");

            PanFB.LoggedInCompleted -= SocialController_FBLoggedInCompleted;

            if (!isSuccessful)
            {
                _log.Error("Facebook login failed!", "SocialController_FBLoggedInCompleted");

                if (FB.IsLoggedIn) FB.LogOut();
                if (GameController.Instance.ActiveUser.PlatformUserID != null)
                    GameController.Instance.UserController.RequestDeleteUserPlatformId();
                if (_actionToInvokeAfterFBLogin != null) _actionToInvokeAfterFBLogin(false);
                _actionToInvokeAfterFBLogin = null;
            }
            else
            {
                if (_actionToInvokeAfterFBLogin != null)
                {
                    _actionToInvokeAfterFBLogin(true);
                    // Cleared after one use, as on failure above.
                    _actionToInvokeAfterFBLogin = null;
                }
            }
        }
        #endregion

        #region HELPER METHODS

        /// <summary>
        /// Wraps each entry in double quotes, joins the entries with commas and encloses them in
        /// brackets; the trailing comma is removed only when there is at least one entry. For
        /// example, a and b become ["a","b"], and an empty list becomes [].
        /// </summary>
        public string CreateJsonStringFromArrayWithBackSlashes(List<string> list)
        {
            var result = "[";
            foreach (var current in list)
            {
                result += "\"" + current + "\",";
            }
            if (list.Count > 0)
                result = result.Remove(result.Length - 1, 1);
            result += "]";
            return result;
        }

        #endregion

        #region EVENT FIRERS

        /// <summary>
        /// Raises the event only when at least one listener has subscribed.
        /// </summary>
        private void FireFacebookShareStarted(bool isSuccessful, FacebookShareTypes facebookShareType)
        {
            if (FacebookShareStarted != null) FacebookShareStarted(isSuccessful, facebookShareType);
        }

        private void FireFacebookShareCompleted(bool isSuccessful, string requestId, FacebookShareTypes facebookShareType)
        {
            if (FacebookShareCompleted != null) FacebookShareCompleted(isSuccessful, requestId, facebookShareType);
        }

        #endregion
    }
}
