/*
 * Pairs the slot entries with the one asset bundle that holds their atlas.
 */
namespace Assets.Scripts.Model
{
    public class SlotPackageInfo
    {
        public SlotPackageInfo()
        {
        }

        public AssetBundleInfo AtlasAssetBundle { get; set; }
        public SlotItemInfo[] SlotItemInfos { get; set; }
    }
}
