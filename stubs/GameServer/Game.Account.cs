// Stand-in for the game server (it can't be had here): accounts. Register, log-in, the user's
// own settings, profile, and the Facebook link.
using System;
using System.Linq;
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>
        /// Form fields deviceId and platformUserId (may be empty). A known platform id logs that
        /// player in instead of creating a new one.
        /// </summary>
        private Reply Register(Request r)
        {
            var platformUserId = Empty(r.Field("platformUserId"));
            var existing = platformUserId == null ? null : _players.Values.FirstOrDefault(x => x.PlatformUserId == platformUserId);
            if (existing != null)
                return LoggedIn(existing, r);

            var now = Now;
            var player = new Player
            {
                Id = Guid.NewGuid().ToString("N"),
                DeviceId = r.Field("deviceId"),
                PlatformUserId = platformUserId,
                UserName = _data.guestName + " " + (_players.Count + 1),
                Budget = _data.startBudget,
                Level = _data.startLevel,
                StartDate = now,
                LastLoginDate = now,
                ConsecutiveLogins = 1,
                QuestChain = _data.NewQuestChain(),
                QuestChainStart = now
            };
            SetRingExpiries(player);
            UpdateRank(player);
            TrackLevel(player);
            _players.Add(player.Id, player);
            return Reply.Newton(UserDto(player));
        }

        /// <summary>
        /// Form fields userId, deviceId, platformUserId (the userId header too). An unknown id
        /// answers 404, and the client registers anew.
        /// </summary>
        private Reply Login(Request r)
        {
            var player = Find(Empty(r.Field("userId")) ?? r.UserId);
            var platformUserId = Empty(r.Field("platformUserId"));
            if (player == null && platformUserId != null)
                player = _players.Values.FirstOrDefault(x => x.PlatformUserId == platformUserId);
            if (player == null)
                return Reply.Error(404, ErrorCodes.InvalidUserSession);
            return LoggedIn(player, r);
        }

        private Reply LoggedIn(Player player, Request r)
        {
            // The answer carries the prize of a week that has just ended.
            NextLeaderboardReset();
            var now = Now;
            var days = (now.Date - player.LastLoginDate.Date).Days;
            if (days == 1)
                player.ConsecutiveLogins++;
            else if (days > 1)
                player.ConsecutiveLogins = 1;
            player.LastLoginDate = now;
            if (!string.IsNullOrEmpty(r.Field("deviceId")))
                player.DeviceId = r.Field("deviceId");
            RefreshQuestChain(player);
            return Reply.Newton(UserDto(player));
        }

        private Reply UpdateFbPostponeDate(Request r, Player p)
        {
            p.LastFbPostponeDate = Now;
            return Reply.Ok();
        }

        /// <summary>
        /// Fields userName (or name) and userEmail (or email), each optional. A name or email that
        /// another player holds answers 400.
        /// </summary>
        private Reply UpdateUser(Request r, Player p)
        {
            var name = Empty(r.Field("userName") ?? r.Field("name"));
            var email = Empty(r.Field("userEmail") ?? r.Field("email"));
            if (email != null && _players.Values.Any(x => x != p && string.Equals(x.UserEmail, email, StringComparison.OrdinalIgnoreCase)))
                return Reply.Error(400, ErrorCodes.MissingUserEmail);
            if (name != null && _players.Values.Any(x => x != p && x.UserName == name))
                return Reply.Error(400, ErrorCodes.MissingUserName);
            if (name != null)
                p.UserName = name;
            if (email != null)
                p.UserEmail = email;
            return Reply.Ok();
        }

        private Reply SetUserPushInfo(Request r, Player p)
        {
            p.PushId = r.Field("pushId");
            p.PushToken = r.Field("pushToken");
            return Reply.Ok();
        }

        private Reply SetUserAttribution(Request r, Player p)
        {
            foreach (var key in new[] { "adid", "adgroup", "campaign", "creative", "network", "trackerToken", "googleAdId" })
                if (r.Field(key) != null)
                    p.Attribution[key] = r.Field(key);
            return Reply.Ok();
        }

        /// <summary>
        /// Field userId: any player's profile.
        /// </summary>
        private Reply GetUserProfile(Request r)
        {
            var p = Find(Empty(r.Field("userId")) ?? r.UserId);
            if (p == null)
                return Reply.Error(404, ErrorCodes.MissingUserId);
            return Reply.Lit(new ProfileDTO
            {
                id = p.Id,
                platformUserID = p.PlatformUserId,
                budget = p.Budget,
                userName = p.UserName,
                userEmail = p.UserEmail,
                rank = p.Rank,
                statusPoints = p.StatusPoints,
                greatestWin = p.GreatestWin,
                winningSpins = p.WinningSpins,
                losingSpins = p.LosingSpins,
                startDate = Local(p.StartDate),
                favoriteGame = FavoriteGame(p)
            });
        }

        private Reply DeletePlatformUserId(Request r, Player p)
        {
            p.PlatformUserId = null;
            return Reply.Ok();
        }

        /// <summary>
        /// Field platformUserId (userName optional): links this player to the Facebook id. The
        /// first link pays fbCoinAmount. An id already linked to another player answers 409.
        /// </summary>
        private Reply ConvertAccountToFacebook(Request r, Player p)
        {
            var platformUserId = Empty(r.Field("platformUserId"));
            if (platformUserId == null)
                return Reply.Error(400, ErrorCodes.MissingPlatformUserId);
            if (_players.Values.Any(x => x != p && x.PlatformUserId == platformUserId))
                return Reply.Error(409, ErrorCodes.AlreadyConnectedWithFacebook);
            Link(p, platformUserId, Empty(r.Field("userName")));
            return Reply.Newton(UserDto(p));
        }

        /// <summary>
        /// Field platformUserId: the device takes over the player already linked to that id.
        /// </summary>
        private Reply OverrideAccountToFacebook(Request r, Player p)
        {
            var platformUserId = Empty(r.Field("platformUserId"));
            var other = _players.Values.FirstOrDefault(x => x.PlatformUserId == platformUserId);
            if (other == null)
                return Reply.Error(400, ErrorCodes.ConvertAccountToFacebookFailed);
            return LoggedIn(other, r);
        }

        /// <summary>
        /// Field platformUserId: the id moves from the player that held it to this player.
        /// </summary>
        private Reply OverrideFacebookToAccount(Request r, Player p)
        {
            var platformUserId = Empty(r.Field("platformUserId"));
            if (platformUserId == null)
                return Reply.Error(400, ErrorCodes.ConvertFacebookToAccountFailed);
            foreach (var other in _players.Values.Where(x => x.PlatformUserId == platformUserId))
                other.PlatformUserId = null;
            Link(p, platformUserId, Empty(r.Field("userName")));
            return Reply.Newton(UserDto(p));
        }

        private void Link(Player p, string platformUserId, string userName)
        {
            p.PlatformUserId = platformUserId;
            if (userName != null)
                p.UserName = userName;
            if (!p.ConvertedToFacebook)
            {
                p.ConvertedToFacebook = true;
                p.Budget += Config.fbCoinAmount;
            }
        }

        private static string Empty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
