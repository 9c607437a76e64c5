/*
 * Loads a slot package's atlas prefab from an asset bundle, mounts a copy under this object and
 * exposes its skeleton data and materials. SetPackageInfo stores the package data and starts the
 * load. The bundle callback instantiates the prefab, keeps its SlotLobbyButtonAnimContainer,
 * activates this object and raises PackageHasLoaded. The two lookup methods only work once that
 * event has fired.
 */
using System;
using Assets.Scripts.AssetBundleSystem.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    public class SlotPackage : MonoBehaviour
    {
        #region Private Variables
        private SlotLobbyButtonAnimContainer _slotLobbyButtonAnimContainer;
        private SlotPackageInfo _packageInfo;
        private GameObject _slotItemPrefab; 
        #endregion Private Variables

        #region Public Variables
        public Action PackageHasLoaded;
        #endregion Public Variables

        /// <summary>
        /// Delegates to the container taken from the loaded atlas; before Atlas_ABLoaded runs, that
        /// field is unassigned.
        /// </summary>
        public SkeletonDataAsset GetSkeletonDataAsset(string skeletonDataAssetName)
        {
            return _slotLobbyButtonAnimContainer.GetSkeletonDataAsset(skeletonDataAssetName);
        }

        public Material GetMaterial(string materialName)
        {
            return _slotLobbyButtonAnimContainer.GetMaterial(materialName);
        }

        public void SetPackageInfo(SlotPackageInfo info, GameObject slotItemPrefab)
        {
            _packageInfo = info;
            _slotItemPrefab = slotItemPrefab;
            StartLoadAtlas();
        }

        public SlotItemInfo[] GetSlotItemInfos()
        {
            return _packageInfo.SlotItemInfos;
        }

        public void StartLoadAtlas()
        {
            AssetBundleController.Instance.LoadPrefab(_packageInfo.AtlasAssetBundle, Atlas_ABLoaded);
        }

        #region Private Methods

        /// <summary>
        /// Parenting the copy under this transform ties its lifetime to the package object, and the
        /// object is activated before listeners hear that the package is ready.
        /// </summary>
        private void Atlas_ABLoaded(LoadedAssetBundleInfo loadedAssetBundle)
        {
            GameObject atlasObject = Instantiate(loadedAssetBundle.GameObject);
            atlasObject.transform.SetParent(transform);
            _slotLobbyButtonAnimContainer = atlasObject.GetComponent<SlotLobbyButtonAnimContainer>();

            gameObject.SetActive(true);

            if (PackageHasLoaded != null)
            {
                PackageHasLoaded.Invoke();
            }
        }

        #endregion Private Methods
    }
}
