/*
 * Shows one in-game store product and runs its purchase. InitializeProductVariables fills the
 * labels, and BuyButtonClick attaches success and failure handlers to the static store events
 * before asking the store controller to buy. It then closes the store and shows a loading overlay.
 * Whichever handler runs detaches both handlers, hides the overlay and registers a result popup.
 * On success, gold and status points are credited only when that popup closes.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using static Assets.Scripts.Controllers.Nav;
using Assets.Scripts.Model;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    public class InGameProductItem : MonoBehaviour
    {
        public Text CoinAmountText;
        public Text StatusPointsText;
        public Text ExtraText;
        public Text PriceText;
        public GameObject ExtraTagGo;

        public StoreProductExt StoreProduct { get; set; }

        public void InitializeProductVariables(StoreProduct storeProduct)
        {
            // StoreProduct is rebuilt from the product type, so the coin total and price come from
            // the extended object, while status points and the bonus percent are read from the
            // passed product.
            StoreProduct = new StoreProductExt(storeProduct.ProductType);
            
            CoinAmountText.text = StoreProduct.GetTotalCoinAmount().ToString("n0");
            StatusPointsText.text = string.Format("+{0} Status Points", storeProduct.StatusPoints.ToString("n0"));
            // The shown percent is the base bonus plus the rank bonus, for example 20 + 5 gives
            // "25%".
            ExtraText.text = $"{storeProduct.BonusCoinPercent + StoreProduct.RankBonus:n0}%";
            PriceText.text = StoreProduct.GetLocalizedPrice();
        }


        public void BuyButtonClick()
        {
            // The handlers are attached before BuyItem starts the purchase, and each handler
            // detaches both, so this item reacts to one outcome per click.
            StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;
            GameController.Instance.StoreController.BuyItem(StoreProduct.ProductType);


            GameController.Instance.PaymentSceneController.CloseStore();
            LoadingController.Instance.ShowInGameLoading();
        }

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            // Both handlers are removed here so the unused failure handler does not also fire on a
            // later purchase.
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;
            LoadingController.Instance.HideInGameLoading();
            Popup.Register(new PaymentResultParams()
            {
                IsPaymentSuccessful = true,
                CloseCallback = status =>
                {
                    // The reward is granted inside the close callback, so gold and status points
                    // change only after the player dismisses the success popup. It uses this
                    // item's StoreProduct, not the event argument.
                    GameController.Instance.SetGold(GameController.Instance.GetGold() + StoreProduct.GetTotalCoinAmount());
                    GameController.Instance.SetStatusPoints(GameController.Instance.GetStatusPoints() +
                                                            StoreProduct.StatusPoints);
                }
            });
        }

        private void StoreControllerOnPurchaseItemFailed(string productId, PurchaseFailureReason purchaseFailureReason, StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;
            LoadingController.Instance.HideInGameLoading();
            // The failure popup gets no callback, so nothing is credited.
            Popup.Register(new PaymentResultParams(){IsPaymentSuccessful = false});
        }
    }
}
