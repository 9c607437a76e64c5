// Stand-in for the game server (it can't be had here): the weekly leaderboard of coins won and
// the news feed of jackpot wins.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Model.DTO;
using LitJson;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        private DateTime _nextLeaderboardReset;
        private readonly List<NewsFeedDataDTO> _newsFeed = new List<NewsFeedDataDTO>();

        /// <summary>
        /// When the week's leaderboard ends (a test may move it).
        /// </summary>
        public DateTime LeaderboardEnds
        {
            get { return _nextLeaderboardReset; }
            set { _nextLeaderboardReset = value; }
        }

        /// <summary>
        /// At each reset the places share the pool (leaderboardShares, by place) as each player's
        /// lbPrize, and the scores start again.
        /// </summary>
        private DateTime NextLeaderboardReset()
        {
            while (_nextLeaderboardReset <= Now)
            {
                var places = _players.Values.Where(x => x.LeaderboardScore > 0).OrderByDescending(x => x.LeaderboardScore).ToList();
                for (var i = 0; i < places.Count && i < _data.leaderboardShares.Length; i++)
                    places[i].LbPrize += (long)(_data.leaderboardPool * _data.leaderboardShares[i]);
                foreach (var player in _players.Values)
                    player.LeaderboardScore = 0;
                _nextLeaderboardReset = _nextLeaderboardReset.AddDays(_data.generalInfo.leaderboardData.lbResetInDays);
            }
            return _nextLeaderboardReset;
        }

        private void AddLeaderboardScore(Player p, long won)
        {
            NextLeaderboardReset();
            p.LeaderboardScore += won;
        }

        private LeaderboardMember Member(Player p, int rank)
        {
            return new LeaderboardMember
            {
                userId = p.Id,
                score = p.LeaderboardScore,
                isVip = IsVip(p),
                platformUserID = p.PlatformUserId ?? string.Empty,
                userName = p.UserName,
                rank = rank
            };
        }

        /// <summary>
        /// No request fields: the top ten, the player's neighbours (one place above and below,
        /// the player included) and the pool.
        /// </summary>
        private Reply GetLeaderboard(Request r, Player p)
        {
            NextLeaderboardReset();
            var ranked = _players.Values.OrderByDescending(x => x.LeaderboardScore).ThenBy(x => x.StartDate).ToList();
            var own = ranked.IndexOf(p);
            return Reply.Lit(new LeaderboardReply
            {
                lbTop = ranked.Take(10).Select((x, i) => Member(x, i + 1)).ToArray(),
                lbNeighbour = ranked.Select((x, i) => Member(x, i + 1)).Where(m => Math.Abs(m.rank - 1 - own) <= 1).ToArray(),
                prize = _data.leaderboardPool
            });
        }

        private Reply GetLbPrize(Request r, Player p)
        {
            NextLeaderboardReset();
            return Reply.Lit(new LeaderboardPrizeDTO { lbPrize = (int)p.LbPrize });
        }

        /// <summary>
        /// No request fields: pays the prize won at the last reset and clears it.
        /// </summary>
        private Reply ClaimLbPrize(Request r, Player p)
        {
            NextLeaderboardReset();
            if (p.LbPrize <= 0)
                return Reply.Error(400, ErrorCodes.MissingRetentionReward);
            var prize = p.LbPrize;
            p.Budget += prize;
            p.LbPrize = 0;
            return Reply.Lit(new LeaderboardPrizeDTO { lbPrize = (int)prize });
        }

        /// <summary>
        /// A jackpot win as a news item (newsFeedType 1, Jackpot), its content the JSON of
        /// JackpotNewsFeedDataDTO.
        /// </summary>
        private void AddJackpotNews(Player p, int slotId, JackpotTypes type, long prize)
        {
            var content = new JackpotNewsFeedDataDTO
            {
                userId = p.Id,
                platformUserId = p.PlatformUserId,
                userName = p.UserName,
                jackpotType = type,
                winAmount = prize,
                winDate = Local(Now),
                slotId = slotId
            };
            _newsFeed.Add(new NewsFeedDataDTO { newsFeedType = 1, newsFeedDate = Local(Now), newsFeedContent = JsonMapper.ToJson(content) });
            if (_newsFeed.Count > 20)
                _newsFeed.RemoveAt(0);
        }

        /// <summary>
        /// No request fields: the latest jackpot wins, newest last. The client queues every item
        /// it is sent, so a player (by the userId header) is sent each item once: those added
        /// since its last ask.
        /// </summary>
        private Reply NewsFeed(Request r)
        {
            var p = Find(r.UserId);
            var items = _newsFeed.Where(n => p == null || n.newsFeedDate > p.NewsFeedSeen).ToArray();
            if (p != null && items.Length > 0)
                p.NewsFeedSeen = items[items.Length - 1].newsFeedDate;
            return Reply.Lit(new NewsFeedDataListDTO { newsFeedItems = items });
        }
    }
}
