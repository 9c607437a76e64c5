/*
 * Opt-in JSON model of an asset bundle entry: only the four [JsonProperty] members are read or
 * written.
 */
using Newtonsoft.Json;

namespace Assets.Scripts.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AssetBundleInfo
    {
        private string _bundleName;

        [JsonProperty]
        public string bundleName
        {
            // The name is lower-cased on every read, so a null name throws when read.
            get { return _bundleName.ToLower(); }
            set { _bundleName = value; }
        }

        [JsonProperty]
        public int bundleSize { get; set; }

        [JsonProperty]
        public string assetName { get; set; }

        [JsonProperty]
        public int version { get; set; }
    }
}
