/*
 * Lobby setup: asset bundle info for the slot item and slot package prefabs, plus the list of slot
 * packages.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Model.DTO
{
    public class LobbyDTO
    {
        public LobbyDTO() {
        }

        public AssetBundleInfo SlotItemPrefabAssetBundle { get; set; }
        public AssetBundleInfo SlotPackagePrefabAssetBundle { get; set; }
        public List<SlotPackageInfo> SlotPackageInfos { get; set; }
    }
}
