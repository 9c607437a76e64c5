/*
 * Holds the client's environment selection and resolves the server and asset bundle base URLs for
 * it. Awake publishes the component as the static Instance and fills both URL maps, taking the
 * development server from DevIP. The two properties then look up the current ClientEnvironment on
 * every read. The SetRelease methods can later overwrite the release entries. Start logs the
 * environment, version and build once.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class ClientEnvironmentController : MonoBehaviour
    {
        #region Dev Ip's

        public enum DevIPs
        {
            Lanrevel,
            Galnedor
        }

        /// <summary>
        /// Read only in Awake, so changing it afterwards does not change the development server
        /// URL.
        /// </summary>
        public DevIPs DevIP = DevIPs.Lanrevel;

        private readonly Dictionary<DevIPs, string> _devDictionary = new Dictionary<DevIPs, string>()
                                                                     {
                                                                         {DevIPs.Lanrevel, "http://192.168.168.61:3000"},
                                                                         {DevIPs.Galnedor, "http://192.168.168.47:3000"}
                                                                     };

        #endregion

        [SerializeField, HideInInspector]
        public ClientEnvironment ClientEnvironment = ClientEnvironment.Development;

        public bool IsDebugModeOn = true;

        [SerializeField, HideInInspector] public const string OpenGraphServerUrl = "https://studio.example:40000/opengraph/slotextra";
        [SerializeField, HideInInspector] public const string PaymentOpenGraphServerUrl = "https://studio.example:40000/opengraph/slotextra/payment/";

        private Dictionary<ClientEnvironment, string> _assetBundleUrl;
        private Dictionary<ClientEnvironment, string> _serverUrl;

        private readonly PanLog _log;

        public float ClientVersion;

        public static ClientEnvironmentController Instance;

        #region Property

        public string AssetBundleUrl
        {
            get
            {
                // Returns an empty string for any ClientEnvironment value without an entry;
                // reading before Awake fails because the map is still null.
                if (!_assetBundleUrl.ContainsKey(ClientEnvironment))
                    return string.Empty;
                return _assetBundleUrl[ClientEnvironment];
            }
        }

        public string ServerUrl
        {
            get
            {
                if (!_serverUrl.ContainsKey(ClientEnvironment))
                    return string.Empty;
                return _serverUrl[ClientEnvironment];
            }
        }

        #endregion

        public ClientEnvironmentController()
        {
            _log = new PanLog("ClientEnvironmentController", DebugLevels.Warning);
        }

        private void Awake()
        {
            // Instance is assigned before the maps are filled, and ConnectionController reads
            // ServerUrl through it, so no endpoint URL can be built before this Awake has run.
            Instance = this;

            _assetBundleUrl = new Dictionary<ClientEnvironment, string>
                              {
                                  {ClientEnvironment.Development, "https://cdn.studio.example/SlotExtra/AB_Development/"},
                                  {ClientEnvironment.Test, "https://cdn.studio.example/SlotExtra/AB_Test/"},
                                  {ClientEnvironment.Release, "https://cdn.studio.example/SlotExtra/AB_Release/"}
                              };

            _serverUrl = new Dictionary<ClientEnvironment, string>
                         {
                             {ClientEnvironment.Development, _devDictionary[DevIP]},
                             {ClientEnvironment.Test, "http://slotextrasrv-test.studio.example:3000"},
                             {ClientEnvironment.Release, "https://slotextrasrv.studio.example"}
                         };

            // Copies the inspector flag into PanLog's static setting, which is shared by every
            // PanLog rather than limited to this controller's log.
            PanLog.IsDebugModeOn = IsDebugModeOn;
        }

        /// <summary>
        /// Only changes what ServerUrl returns while ClientEnvironment is Release, and must be
        /// called after Awake, since the map is created there.
        /// </summary>
        public void SetReleaseServerUrl(string url)
        {
            _serverUrl[ClientEnvironment.Release] = url;
        }

        public void SetReleaseAssetBundleUrl(string url)
        {
            // Logs the new value first and then the one it replaces.
            _log.Warning("AssetBundleUrl: " + url);
            _log.Warning("_assetBundleUrl[ClientEnvironment.Release]" + _assetBundleUrl[ClientEnvironment.Release]);
            _assetBundleUrl[ClientEnvironment.Release] = url;
        }

        private void Start()
        {
            // Commit.Substring(0, 7) needs at least seven characters or throws
            // ArgumentOutOfRangeException; the output reads as "### ENV: RELEASE, VER: <version>,
            // BUILD: #<build>-<first seven commit characters> ###".
            _log.Warning("### ENV: " + ClientEnvironment.ToString().ToUpper() + ", VER: " + ClientVersion + ", BUILD: #" + VersionProvider.Instance.BuildNumber + "-" + VersionProvider.Instance.Commit.Substring(0, 7) + " ###");
        }
    }
}
