// Stand-in for the game server (it can't be had here): the /leaderboard/getLeaderboard reply,
// shaped as the client's LeaderboardResponseDTO.
namespace GameServer
{
    public class LeaderboardReply
    {
        public LeaderboardMember[] lbTop { get; set; }
        public LeaderboardMember[] lbNeighbour { get; set; }
        public long prize { get; set; }
    }
}
