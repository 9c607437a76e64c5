using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// Opens Profile with Default navigation on the given tab, for the player or another user.
    /// </summary>
    public class ProfileParams : NavParams
    {
        public ProfileParams()
            : base(ContentType.Profile, NavigationType.Default)
        {

        }

        public bool IsMyProfile { get; set; }

        public int ActiveTabIndex { get; set; }
    }
}
