/*
 * Client-side leaderboard entry filled by LeaderboardMemberDTO conversion. Rank stays zero unless
 * the ranked subclass sets it; neither conversion sets FacebookTexture or RankDifference.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class LeaderboardUserData
    {
        public string UserName;
        public string UserID;
        public string PlatformUserID;
        public long Score;
        public int Rank;
        public bool IsVip;
        public Texture2D FacebookTexture;
        public int RankDifference;
    }
}
