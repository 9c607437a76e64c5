/*
 * Wire form of one leaderboard entry. ConvertToLeaderboardUserData maps it to the client's
 * LeaderboardUserData, and LeaderboardMemberWithRankDTO extends that mapping to add a rank.
 */
using System;
using Assets.Scripts.Helpers;
using Newtonsoft.Json;

namespace Assets.Scripts.Model.DTO
{
    public class LeaderboardMemberDTO
    {
        public LeaderboardMemberDTO()
        {
        }

          public string userId { get; set; }
          public long score { get; set; }
          public bool isVip { get; set; }
          public string platformUserID { get; set; }
          public string userName { get; set; }

        public virtual LeaderboardUserData ConvertToLeaderboardUserData()
        {
            // platformUserID becomes null when it is null, empty or the quoted text "NaN".
            // Otherwise every double quote is removed and the result is trimmed, so a quoted 12345
            // gives 12345. Rank is left at 0.
            var result = new LeaderboardUserData
            {
                UserID = userId,
                Score = score,
                IsVip = isVip,
                PlatformUserID = string.IsNullOrEmpty(platformUserID) || platformUserID == "\"NaN\""? null : platformUserID.Replace("\"", string.Empty).Trim(),
                UserName = userName
            };
            return result;
        }
    }
}
