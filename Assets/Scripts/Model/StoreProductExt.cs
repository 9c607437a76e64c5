/*
 * Combines the store product of one ProductType with a rank coin bonus and the matching in-app
 * purchase product, to give a final coin count and a display price. The constructor looks
 * everything up through GameController's StoreController. When a store list or the product is
 * missing, it logs an error and returns, leaving the later fields unset.
 */
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Model
{
    public class StoreProductExt //deprecated
    {
        #region Properties

        public StoreProduct StoreProduct;
        public int RankBonus;
        public Product IapProduct;
        private readonly PanLog _log = new PanLog(typeof(StoreProductExt).Name, DebugLevels.Log);

        #endregion
        public StoreProductExt(ProductType productType)
        {
            if (GameController.Instance.StoreController == null || GameController.Instance.StoreController.StoreProducts == null)
            {
                _log.Error("StoreController or StoreProducts is NULL!!",string.Empty);
                return;
            }

            StoreProduct = GameController.Instance.StoreController.StoreProducts.Find(p => p.ProductType == productType);

            if (StoreProduct == null)
            {
                _log.Error("StoreProduct is NULL!!", string.Empty);
                return;
            }

            // ExtraCoins acts as a factor: 1.5 gives (1.5 − 1) × 100 = 50, floored to a whole
            // percent.
            RankBonus = Mathf.FloorToInt((float)(GameController.Instance.CurrentRankBenefits.ExtraCoins - 1) * 100);

            // Matches on the product's ItemKeyGoogle; a miss leaves IapProduct null, which
            // GetLocalizedPrice covers.
            IapProduct = GameController.Instance.StoreController.StoreProductsList.Find(p =>
            {
                return p.definition.id == StoreProduct.ItemKeyGoogle;
            });
        }

        public ProductType ProductType => StoreProduct.ProductType;

        public long StatusPoints => StoreProduct.StatusPoints;

        public long GetTotalCoinAmount()
        {
            // Both percents stack on the base amount: 1000 coins with a 20 percent product bonus
            // and a RankBonus of 50 give 1000 × 170 / 100 = 1700, floored.
            return Mathf.FloorToInt(StoreProduct.CoinsAmount * (100 + StoreProduct.BonusCoinPercent + RankBonus) / 100f);
        }

        public string GetLocalizedPrice()
        {
            if (IapProduct == null)
            {
                // Without a matched purchase product, a fixed price string is returned in place of
                // the store-localized one.
                return "$11.00";
            }

            return IapProduct.metadata.localizedPriceString;
        }
    }
}
