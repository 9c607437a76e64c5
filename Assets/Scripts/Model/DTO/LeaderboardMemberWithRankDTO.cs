/*
 * Leaderboard entry with a rank. Its conversion runs the base mapping and then sets Rank, which
 * the base leaves at zero.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;

namespace Assets.Scripts.Model.DTO {
    public class LeaderboardMemberWithRankDTO : LeaderboardMemberDTO {
        public LeaderboardMemberWithRankDTO() {

        }

        public int rank { get; set; }

        public override LeaderboardUserData ConvertToLeaderboardUserData()
        {
            var result = base.ConvertToLeaderboardUserData();
            result.Rank = rank;
            return result;
        }
    }
}
