#region

using System;
using Assets.Dranolio.PanDownloadManager;
using Assets.Scripts.Model;
using UnityEngine;

#endregion

namespace Assets.Scripts.AssetBundleSystem.Models
{
	/// <summary>
	/// Download of one asset bundle. The URL appends the lowercased bundle name to a base URL that
	/// is looked up with the name as given.
	/// </summary>
	public class AssetBundleDownloadRequest : PanDownloadRequest
	{
		public AssetBundleInfo AssetBundleInfo;
		public Action<AssetBundleInfo> DownloadCompletedCallback;
		public Hash128 Hash;

		/// <summary>
		/// Download request object for AssetBundle. The download address is built from the bundle's name and
		/// the bundle's version is passed to the request. The request is always silenced.
		/// </summary>
		/// <param name="assetBundleInfo"></param>
		/// <param name="hash"></param>
		/// <param name="fileSize"></param>
		/// <param name="isSilenced"></param>
		/// <param name="downloadProgressCallback"></param>
		/// <param name="downloadCompletedCallback"></param>
		public AssetBundleDownloadRequest(AssetBundleInfo assetBundleInfo, UnityEngine.Hash128 hash, Int32 fileSize = -1, Boolean isSilenced = false, Action<Single> downloadProgressCallback = null, Action<AssetBundleInfo> downloadCompletedCallback = null)
            : base (new Uri(AssetBundleManager.GetAssetBundleBaseDownloadingURL(assetBundleInfo.bundleName) + assetBundleInfo.bundleName.ToLower()), assetBundleInfo.version, fileSize, isSilenced, downloadProgressCallback)
        {
            // Overrides the isSilenced argument, so these requests are silenced even when false is
            // passed.
            IsSilenced = true;
            AssetBundleInfo = assetBundleInfo;
			Hash = hash;
			DownloadCompletedCallback = downloadCompletedCallback;
        }

		/// <summary>
		/// Hands the stored bundle info to the callback. Does nothing if no callback was given.
		/// </summary>
		public void DownloadCompleted()
		{
			if (DownloadCompletedCallback != null)
				DownloadCompletedCallback(AssetBundleInfo);
		}
    }
}
