/*
 * Navigation parameters for the leaderboard override content, opened with default navigation and
 * carrying the next reset time.
 */
using Assets.Dranolio.PanNavigation.Models;
using System;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class LeaderboardOverrideParams : NavParams
    {
        public LeaderboardOverrideParams()
            : base(ContentType.LeaderboardOverride, NavigationType.Default)
        {

        }

        public DateTime NextResetTime { get; set; }
    }
}
