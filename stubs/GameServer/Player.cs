// Stand-in for the game server (it can't be had here): one player's in-memory state, keyed by
// the id the client sends in its userId header.
using System;
using System.Collections.Generic;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;

namespace GameServer
{
    public class Player
    {
        public string Id;
        public string DeviceId;
        public string PlatformUserId;
        public string UserName;
        public string UserEmail;
        public bool ConvertedToFacebook;

        public long Budget;
        public long Luck;
        public long Xp;
        public int Level;
        public long StatusPoints;
        public int Rank;
        public long PiggyBank;

        public int WofSpin;
        public DateTime LastWofClaimDate = DateTime.MinValue;
        public WofPrizes PendingWof;

        public int ConsecutiveLogins;
        public DateTime LastLoginDate;
        public int ConsecutiveHourlyBonus;
        public DateTime LastHourlyBonusDate = DateTime.MinValue;
        public DateTime LastFbPostponeDate = DateTime.MinValue;
        public DateTime StartDate;

        public long GreatestWin;
        public long WinningSpins;
        public long LosingSpins;
        public Dictionary<int, long> SpinsBySlot = new Dictionary<int, long>();

        /// <summary>
        /// Date of the newest news-feed item sent to this player.
        /// </summary>
        public DateTime NewsFeedSeen = DateTime.MinValue;

        public long LeaderboardScore;
        public long LbPrize;

        public SubscriptionDataDTO Subscription = new SubscriptionDataDTO();
        public List<BoughtProductDTO> BoughtProducts = new List<BoughtProductDTO>();

        public QuestChainProgressDTO QuestChain;
        public DateTime QuestChainStart;
        public List<QuestRewardDTO> UnclaimedRewards = new List<QuestRewardDTO>();

        /// <summary>
        /// The slot entered last (/enterSlot); spins play it.
        /// </summary>
        public int SlotId;
        public int FreeSpinsLeft;

        /// <summary>
        /// Line bet of the spin that won a bonus game not yet played; 0 when none is pending.
        /// </summary>
        public long BonusGameBet;

        public string PushId;
        public string PushToken;
        public Dictionary<string, string> Attribution = new Dictionary<string, string>();
    }
}
