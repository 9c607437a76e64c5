/*
 * Settable data holder for a purchasable product: its ProductType, coin and status point amounts,
 * EUR price, per-store item keys, level requirement and purchase limits, with no behaviour or
 * checks of its own.
 */
namespace SlotExtraLibrary.Models.Deal
{
    public class StoreProduct
    {
        public ProductType ProductType { get; set; }

        public long CoinsAmount { get; set; }
        public long StatusPoints { get; set; }
        public int BonusCoinPercent { get; set; }

        public int Tier { get; set; }

        /// <summary>
        /// Decimal keeps the EUR price exact, without binary floating-point rounding.
        /// </summary>
        public decimal PriceInEUR { get; set; }

        public string URL { get; set; }
        public int ValidForHours { get; set; }

        public bool OneTimeOnly { get; set; }
        public bool IsAutoRenewSubscription { get; set; }

        public string ItemKeyApple { get; set; }
        public string ItemKeyGoogle { get; set; }
        public string ItemKeyFacebook { get; set; }

        public int LevelRequirement { get; set; }

        public bool IsBought { get; set; }

    }
}
