// Stand-in for the Facebook SDK's FB (the Facebook SDK can't be had here): a sign-in stand-in. Init
// succeeds; log-in succeeds with a test user id and token, kept on the device (in PlayerPrefs) until
// log-out, as the SDK keeps its token across starts; shares and app requests answer success; graph
// calls answer for the test user, pictures as a blank texture. Each call is logged and answered on
// the main thread at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public const string TestUserId = "100000000000001";
        public const string TestUserName = "Test User";
        public const string TestToken = "TEST-ACCESS-TOKEN";
        // Where the device keeps the session: the permissions granted, comma-separated.
        private const string SessionKey = "FB.Session";

        private static int _lastId;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Debug.Log("FB.Init");
            IsInitialized = true;
            if (PlayerPrefs.HasKey(SessionKey))
                AccessToken.CurrentAccessToken = Token(PlayerPrefs.GetString(SessionKey).Split(','));
            if (onInitComplete != null) UnityHost.Post(() => onInitComplete());
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn("FB.LogInWithReadPermissions", permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn("FB.LogInWithPublishPermissions", permissions, callback);
        }

        public static void LogOut()
        {
            Debug.Log("FB.LogOut");
            AccessToken.CurrentAccessToken = null;
            PlayerPrefs.DeleteKey(SessionKey);
        }

        /// <summary>
        /// Answers a graph query: a blank texture for a picture, the test user for other reads, a new
        /// object id for posts. Fails when nobody is signed in.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("FB.API " + method + " " + query);
            var result = new Result();
            if (!IsLoggedIn)
                result.Error = "No user is signed in.";
            else if (query.Contains("picture"))
            {
                result.Texture = new Texture2D(50, 50);
                result.RawResult = "{}";
            }
            else if (method == HttpMethod.POST)
                result.RawResult = ToJson(new Dictionary<string, object> { { "id", TestUserId + "_" + (++_lastId) } });
            else
                result.RawResult = ToJson(new Dictionary<string, object> { { "id", TestUserId }, { "name", TestUserName } });
            Answer(callback, result);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB.ShareLink " + contentURL + " " + contentTitle);
            var postId = TestUserId + "_" + (++_lastId);
            Answer(callback, new Result { PostId = postId, RawResult = ToJson(new Dictionary<string, object> { { "postId", postId } }) });
        }

        /// <summary>
        /// Answers as if the request went to the given friends (or to one test friend).
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB.AppRequest " + title + ": " + message);
            var recipients = to != null ? to.ToList() : new List<string> { "100000000000002" };
            var requestId = (++_lastId).ToString();
            Answer(callback, new Result
            {
                RequestID = requestId,
                To = recipients,
                RawResult = ToJson(new Dictionary<string, object> { { "request", requestId }, { "to", string.Join(",", recipients) } })
            });
        }

        private static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log(call + " " + (permissions == null ? string.Empty : string.Join(",", permissions)));
            var granted = new List<string>();
            if (AccessToken.CurrentAccessToken != null) granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
            if (permissions != null) granted.AddRange(permissions.Where(p => !granted.Contains(p)));
            var token = Token(granted);
            AccessToken.CurrentAccessToken = token;
            PlayerPrefs.SetString(SessionKey, string.Join(",", granted));
            Answer(callback, new Result
            {
                AccessToken = token,
                RawResult = ToJson(new Dictionary<string, object>
                {
                    { "user_id", TestUserId }, { "access_token", TestToken }, { "permissions", string.Join(",", granted) }
                })
            });
        }

        private static AccessToken Token(IEnumerable<string> permissions)
        {
            return new AccessToken(TestToken, TestUserId, DateTime.UtcNow.AddDays(60), permissions);
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null) UnityHost.Post(() => callback(result));
        }

        private static string ToJson(Dictionary<string, object> values)
        {
            return JsonSerializer.Serialize(values);
        }
    }
}
