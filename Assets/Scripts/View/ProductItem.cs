/*
 * Builds one store card for a product type. InitializeProductVariables creates a StoreProductExt,
 * picks the background and badge by pack type, and fills the coin, status point, bonus, price and
 * total texts. Awake subscribes to GameController rank changes, and each change rebuilds the card,
 * so the bonus percent follows the current rank benefits. ToggleValueOnChanged makes this card the
 * payment view's selected item.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;

namespace Assets.Scripts.View
{
    public class ProductItem : MonoBehaviour
    {
        public Image NormalBackground;
        public Image SpecialBackground;
        public Text TextCoinAmount;
        public Text TextStatusPointAmount;
        public Text TextBonusCoinPercent;
        public Text TextTotalCoinAmount;
        public Text TextInfo;
        public Transform TransformInfoObjects;
        public Text TextPrice;
        public StoreProductExt StoreProduct { get; set; }

        public Toggle IsSelected;

        void Awake()
        {
            // Paired with the unsubscribe in OnDestroy; GameController.Instance must exist by
            // Awake or this line throws.
            GameController.Instance.RankChanged += Instance_RankChanged;
        }

        void OnDestroy()
        {
            GameController.Instance.RankChanged -= Instance_RankChanged;
        }

        /// <summary>
        /// Rank benefits change the bonus percent, so the card is rebuilt for the same product
        /// type.
        /// </summary>
        void Instance_RankChanged(RankBenefits rankBenefits)
        {
            // Throws if rank changes before InitializeProductVariables has set StoreProduct.
            InitializeProductVariables(StoreProduct.ProductType);
        }

        public void InitializeProductVariables(ProductType productType)
        {
            // A new StoreProductExt is built on every call, so StoreProduct always reflects the
            // last product type passed in.
            StoreProduct = new StoreProductExt(productType);

            if (StoreProduct.ProductType == ProductType.Pack9)
            {
                NormalBackground.gameObject.SetActive(false);
                TextInfo.text = "Best\nValue";
                TransformInfoObjects.gameObject.SetActive(true);
                SpecialBackground.gameObject.SetActive(true);
                // The million package card starts selected, which triggers ToggleValueOnChanged if
                // wired to the toggle.
                IsSelected.isOn = true;
            }
            else if (StoreProduct.ProductType == ProductType.Pack7)
            {
                NormalBackground.gameObject.SetActive(false);
                TextInfo.text = "Most\nPopular";
                TransformInfoObjects.gameObject.SetActive(true);
                SpecialBackground.gameObject.SetActive(true);
            }
            else
            {
                // Each branch sets both backgrounds, so a rebuilt card never shows both or
                // neither.
                TransformInfoObjects.gameObject.SetActive(false);
                SpecialBackground.gameObject.SetActive(false);
                NormalBackground.gameObject.SetActive(true);
            }

            // Coin amounts.
            TextCoinAmount.text = StoreProduct.StoreProduct.CoinsAmount.ToString("n0");
            TextStatusPointAmount.text = string.Format("+{0} Status Points", StoreProduct.StatusPoints.ToString("n0"));
            // ExtraCoins is a multiplier; for example 1.25 gives +25 points added to the base
            // bonus percent.
            var additionalBonus = ((float)GameController.Instance.CurrentRankBenefits.ExtraCoins - 1) * 100;
            // The rank bonus is added to the product's base percent before formatting, e.g. a base
            // of 20 and ExtraCoins 1.25 shows "+45%".
            TextBonusCoinPercent.text = String.Format("+{0:n0}%", StoreProduct.StoreProduct.BonusCoinPercent + additionalBonus);
            

            // Price Info
            TextPrice.text = StoreProduct.GetLocalizedPrice();

            // "n0" groups thousands with the current culture's separator and drops decimals, e.g.
            // 1500000 shows as "1,500,000" in English.
            TextTotalCoinAmount.text = StoreProduct.GetTotalCoinAmount().ToString("n0");
        }

        public void ToggleValueOnChanged(bool value)
        {
            // Only the switch to on is handled; turning a toggle off leaves the previous selection
            // in place.
            if (value)
                GameController.Instance.PaymentSceneController.StorePaymentView.SelectedProductItem = this;
        }
    }
}
