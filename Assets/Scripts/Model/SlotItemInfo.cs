/*
 * Data record for one slot machine entry: id, name, image, the level it requires, readiness and
 * VIP flags, and its asset bundle details.
 */
namespace Assets.Scripts.Model
{
    public class SlotItemInfo
    {
        public SlotItemInfo()
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public int RequiredLevel { get; set; }
        public bool IsReady { get; set; }
        public bool IsVip { get; set; }
        public AssetBundleInfo assetBundleData { get; set; }
    }
}
