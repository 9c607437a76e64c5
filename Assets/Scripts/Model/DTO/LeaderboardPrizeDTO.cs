/*
 * Carries a single integer leaderboard prize amount.
 */
namespace Assets.Scripts.Model.DTO
{
    public class LeaderboardPrizeDTO
    {
        public LeaderboardPrizeDTO()
        {
        }

        public int lbPrize { get; set; }
    }
}
