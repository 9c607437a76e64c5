/*
 * Navigation parameters for the JackpotWofClaim content type, opened with default navigation and
 * carrying a reward amount and a jackpot type.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Jackpot;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class JackpotWofClaimParams : NavParams
    {
        public JackpotWofClaimParams()
            : base(ContentType.JackpotWofClaim, NavigationType.Default)
        {

        }

        public long RewardAmount { get; set; }

        public JackpotTypes JackpotType { get; set; }
    }
}
