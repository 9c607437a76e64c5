/*
 * Full user state on top of the common response fields: identity, coin budget, luck, xp and level,
 * rank, leaderboard rank and status points, piggy bank, streak counters, last Wof, Fb postpone and
 * hourly bonus dates, spin stats, subscription, bought products, and quest chain progress with
 * unclaimed quest rewards.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;

namespace Assets.Scripts.Model
{
    public class UserDTO : Assets.Scripts.Model.DTO.CommonResponseDTO
    {
        public Assets.Scripts.Model.DTO.BoughtProductDTO[] boughtProducts;
        public long lbPrize;
        public int wofSpin;
        /// <summary>
        /// Both quest collections are Lists here, while UnclaimedRewardResponseDTO carries its
        /// unclaimed rewards as an array.
        /// </summary>
        public List<QuestChainProgressDTO> questChainProgresses;
        public List<QuestRewardDTO> unclaimedRewards;
        public bool convertedToFacebook;

        public UserDTO()
        {
        }

        public string id { get; set; }
        public long budget { get; set; }
        public string userName { get; set; }
        public string userEmail { get; set; }
        public long luck { get; set; }
        public string platformUserID { get; set; }
        public long xp { get; set; }
        public int rank { get; set; }
        public int lbRank { get; set; }
        public long statusPoints { get; set; }
        public int level { get; set; }
        public long piggyBank { get; set; }
        public int consecutiveHourlyBonus { get; set; }
        public int consecutiveLogins { get; set; }
        public DateTime lastWofClaimDate { get; set; }
        public DateTime lastFbPostponeDate { get; set; }
        public DateTime lastHourlyBonusDate { get; set; }
        public long retentionReward { get; set; }
        public long greatestWin { get; set; }
        public long winningSpins { get; set; }
        public long losingSpins { get; set; }
        public DateTime startDate { get; set; }
        public int favoriteGame { get; set; }
        /// <summary>
        /// Same SubscriptionDataDTO shape that the purchase and validation responses carry.
        /// </summary>
        public DTO.SubscriptionDataDTO subscriptionData { get; set; }
        public long waitingRefPrize { get; set; }
    }
}
