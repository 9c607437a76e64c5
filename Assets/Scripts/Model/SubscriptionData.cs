/*
 * Converts a SubscriptionDataDTO into typed fields; a DTO whose subscriptionType is zero or
 * negative yields an object with every property left at its default.
 */
using Assets.Scripts.Model.DTO;
using System;

namespace Assets.Scripts.Model
{
    public class SubscriptionData
    {
        public SubscriptionData(SubscriptionDataDTO subscriptionDataDto)
        {
            // In that case SubscriptionEndDate stays at DateTime.MinValue, so
            // HasActiveMonthlySubscription in User reads it as not active.
            if (subscriptionDataDto.subscriptionType <= 0)
            {
                return;
            }

            // The integer is cast to ProductType without checking that it names a defined member.
            SubscriptionType = (ProductType)subscriptionDataDto.subscriptionType;
            RetentionRewardAmount = subscriptionDataDto.retentionRewardAmount;
            RetentionStatusPointsAmount = subscriptionDataDto.retentionStatusPointsAmount;
            SubscriptionStartDate = subscriptionDataDto.subscriptionStartDate;
            SubscriptionEndDate = subscriptionDataDto.subscriptionEndDate;
            LastSubscriptionRewardClaimDate = subscriptionDataDto.lastSubscriptionRewardClaimDate;
        }

        public ProductType SubscriptionType { get; set; }
        public long RetentionRewardAmount { get; set; }
        public long RetentionStatusPointsAmount { get; set; }
        public DateTime SubscriptionStartDate { get; set; }
        public DateTime SubscriptionEndDate { get; set; }
        public DateTime LastSubscriptionRewardClaimDate { get; set; }
    }
}
