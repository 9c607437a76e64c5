using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DownloadManager = Assets.Dranolio.PanDownloadManager.PanDownloadManager;

namespace Assets.Scripts.AssetBundleSystem
{
    /// <summary>
    /// Loads assets out of asset bundles by bundle and asset name. A bundle is opened from the
    /// file PanDownloadManager kept for its address when there is one, else from the address
    /// itself, and stays open until UnloadAssetBundle. Initialize must have read the manifest
    /// before hashes are asked for.
    /// </summary>
    public static class AssetBundleManager
    {
        private const string ManifestBundleName = "AssetBundles";

        private static string _baseDownloadingURL = string.Empty;

        private static readonly Dictionary<string, AssetBundle> LoadedAssetBundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// A handler may give another base address for a bundle; null leaves the choice to the
        /// next handler, or to the source address.
        /// </summary>
        public static event Func<string, string> overrideBaseDownloadingURL;

        public static AssetBundleManifest AssetBundleManifestObject { get; private set; }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!string.IsNullOrEmpty(absolutePath) && !absolutePath.EndsWith("/"))
            {
                absolutePath += "/";
            }
            _baseDownloadingURL = absolutePath ?? string.Empty;
        }

        public static string GetAssetBundleBaseDownloadingURL(string bundleName)
        {
            if (overrideBaseDownloadingURL != null)
            {
                foreach (Func<string, string> method in overrideBaseDownloadingURL.GetInvocationList())
                {
                    var url = method(bundleName);
                    if (url != null)
                    {
                        return url;
                    }
                }
            }
            return _baseDownloadingURL;
        }

        public static string GetStreamingAssetsPath()
        {
            return "file://" + Application.streamingAssetsPath + "/";
        }

        /// <summary>
        /// Reads the manifest out of the manifest bundle at the source address. It is read at once,
        /// before the first step returns, so a bundle asked for right after Init (a fast log-in
        /// opens the first slot within frames) finds it.
        /// </summary>
        public static IEnumerator Initialize()
        {
            var bundle = AssetBundle.LoadFromFile(GetBundleLocation(ManifestBundleName));
            AssetBundleManifestObject = bundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
            yield break;
        }

        /// <summary>
        /// Loads the asset of the given type; the returned operation ends when it is loaded.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return new AssetBundleLoadAssetOperation(LoadAsset(assetBundleName, assetName, type));
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            if (LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                LoadedAssetBundles.Remove(assetBundleName);
                bundle.Unload(false);
            }
        }

        private static IEnumerator LoadAsset(string assetBundleName, string assetName, Type type)
        {
            AssetBundle bundle;
            if (!LoadedAssetBundles.TryGetValue(assetBundleName, out bundle) || bundle == null)
            {
                var bundleRequest = AssetBundle.LoadFromFileAsync(GetBundleLocation(assetBundleName));
                yield return bundleRequest;
                bundle = bundleRequest.assetBundle;
                LoadedAssetBundles[assetBundleName] = bundle;
            }

            var assetRequest = bundle.LoadAssetAsync(assetName, type);
            yield return assetRequest;
            yield return assetRequest.asset;
        }

        private static string GetBundleLocation(string assetBundleName)
        {
            var url = GetAssetBundleBaseDownloadingURL(assetBundleName) + assetBundleName.ToLower();
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                var downloadedFile = DownloadManager.GetFilePath(uri);
                if (File.Exists(downloadedFile))
                {
                    return downloadedFile;
                }
            }
            return url;
        }
    }
}
