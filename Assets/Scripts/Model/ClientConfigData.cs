/*
 * Holds the client's configuration and has two ways to build it. The parameterless constructor
 * sets three Fb values and empty product and rank collections, leaving every other setting at its
 * type default. The DTO constructor copies each scalar setting straight across, turns the special
 * win multiplier list into one object, and maps each store product and rank benefit DTO into new
 * model objects. Nothing is shared between instances, and no call order is needed after
 * construction.
 */
using Assets.Scripts.Model.DTO;
using Newtonsoft.Json;
using SlotExtraLibrary.Helpers.Enums;
using SlotExtraLibrary.Models.Deal;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Model
{
    /// <summary>
    /// Client-side settings read from ClientConfigDataDto; the parameterless constructor supplies
    /// the Fb defaults and empty collections.
    /// </summary>
    public class ClientConfigData
    {
        public ClientConfigData()
        {
            // Only these three settings get non-zero defaults; the rate-us, prize and interval
            // settings stay 0, and CurrentServerTime stays DateTime.MinValue.
            FbCoinAmount = 2000;
            MinLoginCountForFb = 2;
            FbPostponeDay = 1;

            // The collections start empty rather than null, so a default instance can be
            // enumerated straight away.
            StoreProducts = new List<StoreProduct>();

            RankBenefits = new Dictionary<Ranks, RankBenefits>();
        }

        /// <summary>
        /// Json.NET builds this object through the DTO constructor. storeProducts, rankBenefits and
        /// specialWinMultipliers must not be null, or the constructor throws.
        /// </summary>
        [JsonConstructor]
        public ClientConfigData(ClientConfigDataDto clientConfigDataDto)
        {
            FbCoinAmount = clientConfigDataDto.fbCoinAmount;
            MinLoginCountForFb = clientConfigDataDto.minLoginCountForFb;
            FbPostponeDay = clientConfigDataDto.fbPostponeDay;
            // The server time is copied once at construction and is not updated afterwards by this
            // class.
            CurrentServerTime = clientConfigDataDto.currentServerTime;
            RateUsAfterSessions = clientConfigDataDto.rateUsAfterSessions;
            RateUsAfterWinInARow = clientConfigDataDto.rateUsAfterWinInARow;
            RateUsLaterAfterDays = clientConfigDataDto.rateUsLaterAfterDays;
            InvitePrize = clientConfigDataDto.invitePrize;
            GracePrize = clientConfigDataDto.gracePrize;
            DelayBetweenPopups = clientConfigDataDto.delayBetweenPopups;
            NewsFeedUpdateInterval = clientConfigDataDto.newsFeedUpdateInterval;
            ShowNotificationInterval = clientConfigDataDto.showNotificationInterval;
            CheckNotificationInterval = clientConfigDataDto.checkNotificationInterval;
            VipXpMultiplier = clientConfigDataDto.vipXpMultiplier;
            ShouldShowVip = clientConfigDataDto.shouldShowVip;
            // The conversion yields one object, stored in a public field rather than a property
            // like the other settings.
            SpecialWinMultiplier = clientConfigDataDto.specialWinMultipliers.ConvertToSpecialMultiplierObject();

            // The list is rebuilt from new StoreProduct objects, so it holds no DTO instances, and
            // products keep the DTO list's order.
            StoreProducts = new List<StoreProduct>();
            foreach (var storeProductDto in clientConfigDataDto.storeProducts)
            {
                // Coins maps to CoinsAmount, and ProductType is a plain enum cast, so an unnamed
                // number passes through without an error.
                StoreProducts.Add(new StoreProduct
                {
                    ProductType = (ProductType) storeProductDto.ProductType,
                    CoinsAmount = storeProductDto.Coins,
                    BonusCoinPercent = storeProductDto.BonusCoinPercent,
                    StatusPoints = storeProductDto.StatusPoints,
                    Tier = storeProductDto.Tier,
                    PriceInEUR = storeProductDto.PriceInEUR,
                    URL = storeProductDto.URL,
                    OneTimeOnly = storeProductDto.OneTimeOnly,
                    IsAutoRenewSubscription = storeProductDto.IsAutoRenewSubscription,
                    ValidForHours = storeProductDto.ValidForHours,
                    ItemKeyApple = storeProductDto.ItemKeyApple,
                    ItemKeyGoogle = storeProductDto.ItemKeyGoogle,
                    ItemKeyFacebook = storeProductDto.ItemKeyFacebook,
                    LevelRequirement = storeProductDto.LevelRequirement,
                    IsBought = storeProductDto.IsBought
                });
            }

            // Rank is used both as the key and as the entry's Rank, so the two always agree. For
            // example, rank 2 gives key (Ranks)2, and rank 258 also becomes (Ranks)2 and collides
            // with it on Add.
            RankBenefits = new Dictionary<Ranks, RankBenefits>();
            foreach (var rankBenefit in clientConfigDataDto.rankBenefits)
            {
                // The rank goes through byte first, so values over 255 wrap around. A repeated
                // rank throws on Add.
                RankBenefits.Add((Ranks)(byte)rankBenefit.rank, new RankBenefits
                {
                    Rank = (Ranks) (byte)rankBenefit.rank,
                    BonusPrizes = rankBenefit.bonusPrizes,
                    ExtraCoins = rankBenefit.extraCoins,
                    FreeCoinsGift = rankBenefit.freeCoinsGift,
                    FreeSpinsLimit = rankBenefit.freeSpinsLimit,
                    RequiredStatusPoints = rankBenefit.requiredStatusPoints,
                    IsVipRoomAvailable = rankBenefit.isVipRoomAvailable
                });
            }
        }

        public int FbCoinAmount { get; set; }

        public int MinLoginCountForFb { get; set; }

        public int FbPostponeDay { get; set; }

        public int RateUsAfterSessions { get; set; }

        public int RateUsAfterWinInARow { get; set; }

        public int RateUsLaterAfterDays { get; set; }

        public long InvitePrize { get; set; }

        public long GracePrize { get; set; }

        public int DelayBetweenPopups { get; set; }

        public int NewsFeedUpdateInterval { get; set; }

        public int ShowNotificationInterval { get; set; }

        public int CheckNotificationInterval { get; set; }
        
        public DateTime CurrentServerTime { get; set; }

        public List<StoreProduct> StoreProducts { get; set; }

        public Dictionary<Ranks, RankBenefits> RankBenefits { get; set; }

        /// <summary>
        /// Kept as a double, so fractional multipliers such as 1.5 are possible.
        /// </summary>
        public double VipXpMultiplier { get; set; }

		public bool ShouldShowVip { get; set; }

        public SpecialWinMultiplier SpecialWinMultiplier;
    }
}
