/*
 * One store product: coin and status point amounts, bonus coin percent, tier, price in euros, URL,
 * validity in hours, one-time and auto-renew flags, per-store item keys, level requirement and a
 * bought flag.
 */
namespace Assets.Scripts.Model.DTO
{
    public class StoreProductsDTO
    {
        public StoreProductsDTO() { }
        
        public int ProductType;
        public long Coins;
        public long StatusPoints;
        public int BonusCoinPercent;
        public int Tier;
        public decimal PriceInEUR;
        public string URL;
        public int ValidForHours;
        public bool OneTimeOnly;
        public bool IsAutoRenewSubscription;
        public string ItemKeyApple;
        public string ItemKeyGoogle;
        public string ItemKeyFacebook;
        public int LevelRequirement;
        public bool IsBought;
    }
}
