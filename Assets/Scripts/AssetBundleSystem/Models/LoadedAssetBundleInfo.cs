/*
 * Holds a loaded asset bundle's name with its GameObject and Sprite.
 */
using UnityEngine;

namespace Assets.Scripts.AssetBundleSystem.Models
{
    public class LoadedAssetBundleInfo
    {
        public string AssetBundleName;
        public GameObject GameObject;
        public Sprite Sprite;
    }
}
