/*
 * Navigation parameters for the unclaimed rewards content, opened with default navigation and
 * carrying a Bypass flag.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class UnclaimedRewardsParams : NavParams
    {
        public UnclaimedRewardsParams()
            : base(ContentType.UnclaimedRewards, NavigationType.Default)
        {
        }

        public bool Bypass { get; set; }
    }
}
