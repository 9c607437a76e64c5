/*
 * Presents a welcome offer product and runs its purchase. InitializeOfferVariables builds the
 * product and fills the coin, status point, bonus percentage and price texts. OnBuyButtonClicked
 * closes the popup, attaches one-shot handlers to the static store events and starts the purchase.
 * Each handler detaches both, hides the loading overlay and shows a payment result popup; on
 * success, rewards are applied only when that popup closes.
 */
using System;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using BestHTTP;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    public class WelcomeOfferItem : MonoBehaviour
    {
        #region Public Variables

        public StoreProductExt StoreProduct { get; set; }
        public Image ImageCorner;
        public Text TextCoinAmount, StatusPointsAmount;
        public Text TextBonusCoinPercent;
        public Text TextInfo;
        public Transform TransformInfoObjects;
        public Text TextPrice;
        public event Action BuyClicked;
        #endregion

        #region Public Methods

        public void InitializeOfferVariables(ProductType productType)
        {
            StoreProduct = new StoreProductExt(productType);
            TextCoinAmount.text = StoreProduct.GetTotalCoinAmount().ToString("n0");
            StatusPointsAmount.text = string.Format("+{0} Status Points", StoreProduct.StatusPoints.ToString("n0"));
            // The shown bonus is the product's base percentage plus the player's rank bonus; for
            // example, 50 + 25 gives "75%".
            TextBonusCoinPercent.text = string.Format("{0}%", StoreProduct.StoreProduct.BonusCoinPercent + StoreProduct.RankBonus);
            TextPrice.text = StoreProduct.GetLocalizedPrice();
        }

        public void OnBuyButtonClicked()
        {
            // The loading overlay is shown only after the popup has closed.
            Nav.Popup.CloseAndDo(() => { LoadingController.Instance.ShowInGameLoading(); });

            StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;
            GameController.Instance.StoreController.BuyItem(this.StoreProduct.ProductType);

            // BuyClicked fires once the purchase has been started, not when it completes.
            if (BuyClicked != null)
            {
                BuyClicked();
            }
        }
        #endregion

        #region Private Methods

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            LoadingController.Instance.HideInGameLoading();
            
            Nav.Popup.Register(new PaymentResultParams()
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = true,
                CloseCallback = (status) =>
                {
                    // The purchase is recorded before campaign advertisements are rearranged, and
                    // its date is taken in UTC.
                    GameController.Instance.ActiveUser.BoughtProducts.Add(new BoughtProduct()
                    {
                        ProductType = storeProductExt.ProductType,
                        PurchaseDate = DateTime.UtcNow
                    });

                    GameController.Instance.CampaignController.ArrangeCampaignAdvertisements();
                    // Gold and status points come from this item's StoreProduct rather than from
                    // the product passed to the handler.
                    GameController.Instance.SetGold(GameController.Instance.GetGold() + StoreProduct.GetTotalCoinAmount(), 1f);
                    GameController.Instance.SetStatusPoints(GameController.Instance.GetStatusPoints() + StoreProduct.StatusPoints);
                }
            });
            // The store closes straight away, while the result popup is still waiting to be
            // closed.
            GameController.Instance.PaymentSceneController.CloseStore();
        }

        /// <summary>
        /// On failure, no rewards or purchase record are written; only a failed result popup is
        /// shown.
        /// </summary>
        private void StoreControllerOnPurchaseItemFailed(string productId, PurchaseFailureReason purchaseFailureReason, StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            LoadingController.Instance.HideInGameLoading();
            Nav.Popup.Register(new PaymentResultParams()
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = false
            });
        }

        #endregion
    }
}
