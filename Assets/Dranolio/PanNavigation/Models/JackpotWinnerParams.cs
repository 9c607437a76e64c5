/*
 * Navigation parameters for the jackpot winner content, opened with default navigation and
 * carrying a reward amount and a jackpot type.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Jackpot;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class JackpotWinnerParams : NavParams
    {
        public JackpotWinnerParams()
            : base(ContentType.JackpotWinner, NavigationType.Default)
        {

        }

        public long RewardAmount { get; set; }

        public JackpotTypes JackpotType { get; set; }
    }
}
