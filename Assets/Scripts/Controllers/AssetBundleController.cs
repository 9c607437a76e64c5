/*
 * Wraps AssetBundleManager for the game. Init runs a coroutine that sets the source URL from
 * ClientEnvironmentController, initializes the manager and then hooks a download URL override.
 * LoadPrefab and LoadSprite start LoadAssetAsync, which waits on the manager's request and hands
 * the loaded asset to a callback. Downloads go through PanDownloadManager with one shared
 * completion handler whose attachment is counted by _downloadsInProgress. DownloadAssetBundle and
 * IsBundleDownloaded read bundle hashes from the manager's manifest object, so they need it
 * loaded.
 */
using Assets.Dranolio.PanDownloadManager;
using Assets.Dranolio.PanLog;
using Assets.Scripts.AssetBundleSystem;
using Assets.Scripts.AssetBundleSystem.Models;
using Assets.Scripts.Model;
using JetBrains.Annotations;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class AssetBundleController : MonoBehaviour
    {
        #region Properties

        private readonly PanLog _log = new PanLog(nameof(AssetBundleController), DebugLevels.Log);

        public const string AssetBundlesOutputPath = @"/AssetBundles/";

        /// <summary>
        /// Set by the first Awake only.
        /// </summary>
        public static AssetBundleController Instance;
    
        public PanDownloadManager DownloadManager;

        /// <summary>
        /// Downloads started by DownloadAssetBundle and not yet completed; its transitions to and
        /// from zero attach and detach the completion handler.
        /// </summary>
        private int _downloadsInProgress;

        #endregion

        #region MonoBehaviour methods

        protected void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // Later instances stay alive and keep working; only the static reference ignores
                // them.
                _log.Warning("AssetBundleController already exist!");
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// The work runs as a coroutine, so initialization is not finished when Init returns.
        /// </summary>
        public void Init()
        {
            StartCoroutine(Initialize());
        }

        public void LoadPrefab(AssetBundleInfo assetBundleInfo, Action<LoadedAssetBundleInfo> callback)
        {
            LoadPrefab(assetBundleInfo.bundleName, assetBundleInfo.assetName, callback);
        }

        /// <summary>
        /// Bundle names are lowercased before reaching AssetBundleManager.
        /// </summary>
        public void LoadPrefab(string assetBundleName, string assetName,[NotNull] Action<LoadedAssetBundleInfo> callback)
        {
            StartCoroutine(LoadAssetAsync(assetBundleName.ToLower(), assetName, typeof(GameObject), callback));
        }


        public void LoadSprite(string assetBundleName, string assetName,[NotNull] Action<LoadedAssetBundleInfo> callback)
        {
            StartCoroutine(LoadAssetAsync(assetBundleName.ToLower(), assetName, typeof(Sprite), callback));
        }

        private void InitializeSourceURL()
        {
            _log.Write("InitializeSourceURL");
            // Logs whether the URL is empty at warning level, whatever the result.
            _log.Warning("AssetBundle URL is null: " + string.IsNullOrEmpty(ClientEnvironmentController.Instance.AssetBundleUrl));
            AssetBundleManager.SetSourceAssetBundleURL(ClientEnvironmentController.Instance.AssetBundleUrl);
        }

        private IEnumerator Initialize()
        {
            _log.Write("Initialize");
            // The object survives scene loads only once Initialize has run.
            DontDestroyOnLoad(gameObject); //Make GameObject Not Destroy On Level Load
            InitializeSourceURL();
            var request = AssetBundleManager.Initialize();
            if (request != null)
            {
                yield return StartCoroutine(request);
            }

            // Subscribed after the initialization request finishes, so that request is made
            // without this override.
            AssetBundleManager.overrideBaseDownloadingURL += AssetBundleManagerOnOverrideBaseDownloadingURL;
        }

        private string AssetBundleManagerOnOverrideBaseDownloadingURL(string bundleName)
        {
            // Only the "assetscontainer" bundle is redirected to the streaming assets path; every
            // other name gets null.
            if (bundleName == "assetscontainer")
            {
                return AssetBundleManager.GetStreamingAssetsPath();
            }
            return null;
        }

        private IEnumerator LoadAssetAsync(string assetBundleName, string assetName, Type assetType, Action<LoadedAssetBundleInfo> callback)
        {
            _log.Write("LoadAssetAsync assetBundleName: " + assetBundleName);
            var startTime = Time.realtimeSinceStartup;
            var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, assetType);
            // When the manager returns no request the coroutine ends and the callback is never
            // called.
            if (request == null)
                yield break;
            yield return StartCoroutine(request);
            // Both asset types are requested whatever assetType was; when neither loads, the error
            // is logged and the callback still runs with both fields null.
            var prefab = request.GetAsset<GameObject>();
            var sprite = request.GetAsset<Sprite>();
            if (prefab == null && sprite == null)
            {
                _log.Error(assetBundleName + " is NULL !!!");
            }
            callback.Invoke(new LoadedAssetBundleInfo()
            {
                AssetBundleName = assetBundleName,
                GameObject = prefab,
                Sprite = sprite
            });

            // The elapsed time covers both the load and the callback.
            var elapsedTime = Time.realtimeSinceStartup - startTime;
            _log.Write(assetName + ((prefab == null) ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
        }

        public void UnloadAssetBundle(AssetBundleInfo assetBundleInfo)
        {
            UnloadAssetBundle(assetBundleInfo.bundleName.ToLower());
        }

        /// <summary>
        /// Unlike the AssetBundleInfo overload, this does not lowercase, so the name must already
        /// match the lowercased name used when loading.
        /// </summary>
        public void UnloadAssetBundle(string assetBundleName)
        {
            AssetBundleManager.UnloadAssetBundle(assetBundleName);
        }

        public void DownloadAssetBundle(AssetBundleInfo assetBundleInfo, Action<AssetBundleInfo> completedCallback, Action<float> progressCallback)
        {
            // The request carries the manifest hash for the bundle, tying the cached copy to that
            // version.
            var request = new AssetBundleDownloadRequest(assetBundleInfo, AssetBundleManager.AssetBundleManifestObject.GetAssetBundleHash(assetBundleInfo.bundleName), -1, false, progressCallback, completedCallback);
            DownloadManager.DownloadFile(request);
            // The handler is attached once for all downloads in progress and detaches itself when
            // the last one completes; it casts each finished request to AssetBundleDownloadRequest.
            // Every request finishing while it is attached must be of that type.
            if (_downloadsInProgress++ == 0)
                DownloadManager.DownloadCompleted += DownloadManagerOnDownloadCompleted;
        }

        /// <summary>
        /// The counter drops and the handler detaches before the request's own completion runs, so
        /// a download started inside that completion finds the counter at zero and attaches the
        /// handler again.
        /// </summary>
        private void DownloadManagerOnDownloadCompleted(PanDownloadRequest panDownloadRequest, PanDownloadedFile panDownloadedFile)
        {
            if (--_downloadsInProgress == 0)
                DownloadManager.DownloadCompleted -= DownloadManagerOnDownloadCompleted;
            ((AssetBundleDownloadRequest)panDownloadRequest).DownloadCompleted();
        }

        /// <summary>
        /// Looks up the base downloading URL plus the bundle name in Unity's cache with the
        /// manifest hash as the version, so a copy cached under a different hash counts as not
        /// downloaded.
        /// </summary>
        public bool IsBundleDownloaded(AssetBundleInfo assetBundleInfo)
        {
            return Caching.IsVersionCached(AssetBundleManager.GetAssetBundleBaseDownloadingURL(assetBundleInfo.bundleName) + assetBundleInfo.bundleName, AssetBundleManager.AssetBundleManifestObject.GetAssetBundleHash(assetBundleInfo.bundleName));
        }

        #endregion
    }
}
