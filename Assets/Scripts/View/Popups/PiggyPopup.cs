/*
 * Shows the piggy bank's coin balance against its level cap and the store price for breaking it.
 * BreakPiggy starts the purchase, subscribes to the static StoreController purchase events and
 * closes this popup without waiting for the result. On success a payment result popup is
 * registered whose close callback moves the banked coins into gold and empties the bank; on
 * failure a failed result is shown and nothing is credited. Each handler removes both
 * subscriptions, so one purchase result is handled once.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using SlotExtraLibrary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace Assets.Scripts.View.Popups
{
    public class PiggyPopup : PopupView
    {
        public Text CoinAmountText;
        public Text BreakPrice;
        public Button BuyButton;
        private static GameController _gameController { get { return GameController.Instance; } }
        private SlotExtraLibrary.Models.Deal.StoreProduct _product;
        protected override void Open(NavParams navParams)
        {
            base.Open(navParams);
            IsSuccess = false;
            // Open needs a PiggyBank product here and an entry in StoreProductsList whose id
            // equals its Google item key; the text for the price reads both.
            _product = _gameController.StoreController.StoreProducts.Find(p => p.ProductType == ProductType.PiggyBank);
            // n0 prints the balance with group separators and no decimals, e.g. 12500 as 12,500 in
            // an English culture.
            CoinAmountText.text = string.Format("{0:n0}/{1}", _gameController.ActiveUser.PiggyBank,
                SlotExtraUtils.MinifyLong(_gameController.LevelController.GetCurrentPigBankCap()));
            BreakPrice.text = _gameController.StoreController.StoreProductsList.Find(p => p.definition.id == _product.ItemKeyGoogle).metadata.localizedPriceString;
            // Breaking is offered only when the bank holds more than zero coins.
            BuyButton.gameObject.SetActive(_gameController.ActiveUser.PiggyBank > 0);
        }

        public void BreakPiggy()
        {
            // The events are static, so this instance keeps listening after the popup closes
            // below.
            StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;

            _gameController.StoreController.BuyItem(ProductType.PiggyBank);
            // IsSuccess is set as soon as the purchase is started, before its result is known;
            // Open resets it to false.
            IsSuccess = true;

            ClosePopup();
        }

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;
        
            // The loading overlay is hidden before the result popup is registered, on both paths.
            LoadingController.Instance.HideInGameLoading();

            Nav.Popup.Register(new PaymentResultParams()
            {
                IsPaymentSuccessful = true,
                ContentType = ContentType.PaymentResult,
                CloseCallback = (status) =>
                {
                    // Gold is credited only when the result popup closes. Adding must come before
                    // zeroing the bank, or nothing would be added: gold 1000 with 500 banked
                    // becomes 1500.
                    _gameController.SetGold(_gameController.GetGold() + _gameController.ActiveUser.PiggyBank, 1f);
                    _gameController.ActiveUser.PiggyBank = 0;
                    _gameController.TopPanelController.PigBankFill.fillAmount = 0;
                }
            });
            // The store is closed only after a successful purchase; a failure leaves it open.
            _gameController.PaymentSceneController.CloseStore();
        }

        private void StoreControllerOnPurchaseItemFailed(string productId, PurchaseFailureReason purchaseFailureReason,
            StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            LoadingController.Instance.HideInGameLoading();

            // No close callback is given, so a failed purchase changes neither gold nor the bank.
            Nav.Popup.Register(new PaymentResultParams()
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = false
            });
        }

    }
}
