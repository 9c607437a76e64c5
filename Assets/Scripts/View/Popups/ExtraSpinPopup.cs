/*
 * Sells the extra spin product: Open reads the product's localized price and shows it, and the buy
 * button starts the store purchase. Handlers for the store's static success and failure events are
 * attached for each buy, and whichever fires first detaches both. Each then hides the in-game
 * loading and registers a payment result popup. On success, the coins, one extra spin and the
 * opening of the spin wheel are applied only when that result popup closes.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class ExtraSpinPopup : PopupView
    {
        #region Fields

        public Text PriceText;

        public StoreProductExt StoreProduct;

        #endregion

        #region Getter / Setter

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        #endregion

        protected override void Open(NavParams args)
        {
            // IsSuccess is reset on every open, so a result from an earlier open does not carry
            // over.
            IsSuccess = false;
            var parameters = (ExtraSpinParams)args;
            StoreProduct = new StoreProductExt(ProductType.ExtraSpin);
            string price = StoreProduct.GetLocalizedPrice();
            CloseCallback = parameters.CloseCallback;
            OpenCallback = parameters.OpenCallback;

            base.Open(args);

            PriceText.text = price;
        }

        public void BuyExtraSpinButton()
        {
            // The handlers are attached before BuyItem, so a result raised while the purchase is
            // under way is still caught.
            StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;

            GameController.Instance.StoreController.BuyItem(ProductType.ExtraSpin);

            GameController.Instance.PaymentSceneController.CloseStore();

            ClosePopup();

            IsSuccess = true;
        }

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            // Both handlers are removed here, so a later purchase made elsewhere does not trigger
            // this popup's reward.
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            IsSuccess = true;

            LoadingController.Instance.HideInGameLoading();

            Nav.Popup.Register(new PaymentResultParams
            {
                IsPaymentSuccessful = true,
                CloseCallback = (status) =>
                {
                    // The coin amount comes from the StoreProduct created in the last Open. It is
                    // added only when the result popup closes, together with one spin.
                    _gameController.SetGold(_gameController.GetGold() + StoreProduct.GetTotalCoinAmount());

                    GameController.Instance.UserController.ChangeWofSpinCount(1);
                    GameController.Instance.WofController.OpenWof();
                    GameController.Instance.LobbyController.LobbyAnnouncementController.StopWofTimerAndActivate();
                }
            });
        }

        private void StoreControllerOnPurchaseItemFailed(string productId, PurchaseFailureReason purchaseFailureReason
            , StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            IsSuccess = false;

            LoadingController.Instance.HideInGameLoading();

            // A failed result popup carries no close callback, so nothing is credited.
            Nav.Popup.Register(new PaymentResultParams
            {
                IsPaymentSuccessful = false
            });
        }
    }
}
