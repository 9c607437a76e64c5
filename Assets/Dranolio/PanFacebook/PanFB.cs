using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Facebook.Unity;

namespace Assets.Dranolio.PanFacebook
{
    /// <summary>
    /// Thin layer over the Facebook SDK: init, log-in, publish reauthorization, shares and app
    /// requests. Outcomes are reported through the static events, so a listener can subscribe
    /// before any instance exists.
    /// </summary>
    public class PanFB
    {
        #region DELEGATES

        public static event Action InitializationCompleted;
        public static event Action<bool> LoggedInCompleted;
        public static event Action UserLoggedOut;
        public static event Action<bool> ReauthorizedCompleted;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Filled from the graph's "me" after each log-in; null while logged out.
        /// </summary>
        public FacebookUserProfile Profile { get; private set; }

        public string FacebookUserId
        {
            get
            {
                var accessToken = GetAccessToken();
                return accessToken == null ? null : accessToken.UserId;
            }
        }

        public bool HasEmailPermission { get { return HasPermission(EmailPermission); } }
        public bool HasPublishPermission { get { return HasPermission(PublishPermission); } }

        #endregion

        #region FIELDS

        private const string EmailPermission = "email";
        private const string PublishPermission = "publish_actions";
        private static readonly string[] ReadPermissions = { "public_profile", EmailPermission, "user_friends" };
        private readonly PanLog.PanLog _log = new PanLog.PanLog(typeof(PanFB).Name, DebugLevels.Log);

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// Initializes the SDK once; a second instance finds it initialized and reports at once.
        /// </summary>
        public PanFB()
        {
            if (FB.IsInitialized)
            {
                OnInitComplete();
                return;
            }
            FB.Init(OnInitComplete);
        }

        private void OnInitComplete()
        {
            if (!FB.IsInitialized)
            {
                _log.Error("Facebook SDK could not be initialized!", "OnInitComplete");
                return;
            }
            // A session kept from an earlier run gets its profile without a new log-in.
            if (FB.IsLoggedIn)
                RequestProfile(null);
            if (InitializationCompleted != null) InitializationCompleted();
        }

        #endregion

        #region LOGIN OPERATIONS

        public AccessToken GetAccessToken()
        {
            return AccessToken.CurrentAccessToken;
        }

        public bool IsLoggedIn()
        {
            return FB.IsLoggedIn;
        }

        public void LogIn()
        {
            FB.LogInWithReadPermissions(ReadPermissions, OnLoggedIn);
        }

        /// <summary>
        /// For a session that is already open: asks for the email permission only if it is
        /// missing, and reports LoggedInCompleted either way.
        /// </summary>
        public void CheckEmailPermission()
        {
            if (HasEmailPermission)
            {
                RequestProfile(() => FireLoggedInCompleted(true));
                return;
            }
            FB.LogInWithReadPermissions(new[] { EmailPermission }, OnLoggedIn);
        }

        /// <summary>
        /// Success means the SDK holds a session afterwards, so a declined extra permission on an
        /// open session still counts as logged in, while a cancelled first log-in does not.
        /// </summary>
        private void OnLoggedIn(ILoginResult result)
        {
            if (result == null || !string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
            {
                _log.Error("Login failed: " + (result == null ? "no result" : result.Error), "OnLoggedIn");
                FireLoggedInCompleted(false);
                return;
            }
            RequestProfile(() => FireLoggedInCompleted(true));
        }

        public void LogOut()
        {
            FB.LogOut();
            Profile = null;
            if (UserLoggedOut != null) UserLoggedOut();
        }

        public void ReauthorizeWithPublishPermissions()
        {
            FB.LogInWithPublishPermissions(new[] { PublishPermission }, result =>
            {
                var isSuccess = result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && HasPublishPermission;
                if (ReauthorizedCompleted != null) ReauthorizedCompleted(isSuccess);
            });
        }

        #endregion

        #region SHARE OPERATIONS

        /// <summary>
        /// Publishes the built-in games.celebrate action, whose object is the "victory" page in
        /// the parameters.
        /// </summary>
        public void ShareAction(Dictionary<string, string> parameters, FacebookDelegate<IGraphResult> callback)
        {
            FB.API("/me/games.celebrate", HttpMethod.POST, callback, parameters);
        }

        public void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            FB.ShareLink(contentURL, contentTitle, contentDescription, photoURL, callback);
        }

        public void AppRequest(string message, string title, FacebookDelegate<IAppRequestResult> callback = null, List<object> filters = null)
        {
            FB.AppRequest(message, null, filters, null, null, string.Empty, title, callback);
        }

        #endregion

        #region HELPER METHODS

        private bool HasPermission(string permission)
        {
            var accessToken = GetAccessToken();
            return accessToken != null && accessToken.Permissions != null && accessToken.Permissions.Contains(permission);
        }

        /// <summary>
        /// A failed graph call leaves the previous profile and still runs onDone, since the log-in
        /// itself succeeded.
        /// </summary>
        private void RequestProfile(Action onDone)
        {
            FB.API("/me?fields=id,name,email", HttpMethod.GET, result =>
            {
                if (result != null && string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
                {
                    Profile = new FacebookUserProfile
                    {
                        Id = ReadString(result.ResultDictionary, "id"),
                        Name = ReadString(result.ResultDictionary, "name"),
                        Email = ReadString(result.ResultDictionary, "email")
                    };
                }
                else
                {
                    _log.Error("Profile request failed: " + (result == null ? "no result" : result.Error), "RequestProfile");
                }
                if (onDone != null) onDone();
            });
        }

        private static string ReadString(IDictionary<string, object> dictionary, string key)
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        /// <summary>
        /// Also raised by the game once it has linked its account to the log-in, so that listeners
        /// reading the link (the wheel's Facebook lock, the lobby's Facebook slide) see it.
        /// </summary>
        public void FireLoggedInCompleted(bool isSuccessful)
        {
            if (LoggedInCompleted != null) LoggedInCompleted(isSuccessful);
        }

        #endregion
    }
}
