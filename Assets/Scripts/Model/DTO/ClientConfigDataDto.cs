/*
 * Carries client settings: thresholds for the social and rate-us prompts, prize amounts, server
 * time, store products, rank benefits, win multipliers, intervals and VIP options. The class has
 * no opt-in attribute, so Newtonsoft.Json's default handling includes both the public fields and
 * the [JsonProperty] properties.
 */
using Newtonsoft.Json;
using SlotExtraLibrary.Helpers.Enums;
using System;

namespace Assets.Scripts.Model.DTO
{
    public class ClientConfigDataDto
    {
        public int minLoginCountForFb;
        public int fbPostponeDay;
        public int fbCoinAmount;
        public int rateUsAfterSessions;
        public int rateUsAfterWinInARow;
        public int rateUsLaterAfterDays;
        public double piggyBankConstant;
        public long invitePrize;
        public long gracePrize;
        public DateTime currentServerTime;
        public StoreProductsDTO[] storeProducts;
        public RankBenefitsDTO[] rankBenefits;
        public SpecialWinMultiplierDTO specialWinMultipliers;

        [JsonProperty]
        public int delayBetweenPopups { get; set; }

        [JsonProperty]
        public int newsFeedUpdateInterval { get; set; }

        [JsonProperty]
        public int showNotificationInterval { get; set; }

        [JsonProperty]
        public int checkNotificationInterval { get; set; }

        [JsonProperty]
        public double vipXpMultiplier { get; set; }

        [JsonProperty]
        public bool shouldShowVip { get; set; }
    }
}
