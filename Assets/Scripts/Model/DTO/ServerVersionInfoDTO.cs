/*
 * Common response with optional and required version numbers plus server and asset bundle URLs.
 */
namespace Assets.Scripts.Model.DTO
{
    public class ServerVersionInfoDTO : CommonResponseDTO
    {
        public double optionalVersion;
        public double requiredVersion;
        public string serverUrl;
        public string assetBundleUrl;
    }
}
