/*
 * A subscription's int type, retention coin and status point rewards, start and end dates and last
 * reward claim date. Used by purchase, validation and user responses.
 */
using System;

namespace Assets.Scripts.Model.DTO
{
    public class SubscriptionDataDTO
    {
        public SubscriptionDataDTO(){}

        public int subscriptionType { get; set; }

        public long retentionRewardAmount { get; set; }

        public long retentionStatusPointsAmount { get; set; }

        public DateTime subscriptionStartDate { get; set; }

        public DateTime subscriptionEndDate { get; set; }

        public DateTime lastSubscriptionRewardClaimDate { get; set; }
    }
} 
