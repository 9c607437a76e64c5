/*
 * Time of the next leaderboard reset and the reset period in days.
 */
namespace Assets.Scripts.Model.DTO
{
    public class LeaderboardDataDTO
    {
        public System.DateTime nextLbReset;
        public int lbResetInDays;
    }
}
