// Stand-in for the game server (it can't be had here): one leaderboard row, shaped as the
// client's LeaderboardMemberWithRankDTO (which can't be linked here: it converts to a Unity type).
namespace GameServer
{
    public class LeaderboardMember
    {
        public string userId { get; set; }
        public long score { get; set; }
        public bool isVip { get; set; }
        public string platformUserID { get; set; }
        public string userName { get; set; }
        public int rank { get; set; }
    }
}
