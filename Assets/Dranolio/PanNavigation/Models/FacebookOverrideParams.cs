/*
 * Navigation parameters for the FacebookOverride content type, opened with default navigation and
 * carrying a platform user id.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class FacebookOverrideParams : NavParams
    {
        public FacebookOverrideParams()
            : base(ContentType.FacebookOverride, NavigationType.Default)
        {

        }

        public string PlatformUserID { get; set; }
    }
}
