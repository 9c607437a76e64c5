/*
 * Leaderboard snapshot: top entries without rank, neighbouring entries with rank, and a prize.
 */
namespace Assets.Scripts.Model.DTO
{
    public class LeaderboardResponseDTO
    {
        public LeaderboardResponseDTO()
        {
        }

        public LeaderboardMemberDTO[] lbTop { get; set; }
        public LeaderboardMemberWithRankDTO[] lbNeighbour { get; set; }
        public long prize { get; set; }
    }
}
