/*
 * Offers one special-deal store product and, after a purchase, grants its coins and status points
 * once a payment result popup closes. Open builds a StoreProductExt from the args' product type
 * and fills the labels from it. BuyButtonClick subscribes to StoreController's static purchase
 * events, starts the purchase and closes this popup at once. The result handlers therefore run
 * while the popup is already closed.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class SpecialDealPopup : PopupView
    {
        public Text CoinAmountText;
        public Text PriceText;	
        public Text DealInfoText;
        public Text ButtonText;
        public Text LabelBonusCoinPercent;
        public Text LabelStatusPointsAmount;

        public StoreProductExt StoreProduct;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        protected override void Open(NavParams args)
        {
            base.Open(args);
            // Reset after base.Open, so each open starts as not successful.
            IsSuccess = false;

            var parameters = (SpecialDealParams) args;
            StoreProduct = new StoreProductExt(parameters.ProductType);
            // The bonus label adds the product's own percent to the rank bonus: 20 and 5 give
            // "25%".
            LabelBonusCoinPercent.text = GetExtraAmountText(StoreProduct.StoreProduct.BonusCoinPercent + StoreProduct.RankBonus);
            // n0 groups thousands without decimals, so 1500 reads "+1,500 Status Points" under an
            // English culture.
            LabelStatusPointsAmount.text = string.Format("+{0} Status Points", StoreProduct.StatusPoints.ToString("n0"));
            CloseCallback = args.CloseCallback;
            gameObject.SetActive(true);
            CoinAmountText.text = StoreProduct.GetTotalCoinAmount().ToString("n0");
            PriceText.text = StoreProduct.GetLocalizedPrice();
            DealInfoText.text = "Limited\nTime Offer!";
            ButtonText.text = "BUY NOW";
        }

        private string GetExtraAmountText(int extraAmount)
        {
            return string.Format("{0}%", extraAmount);
        }

        public void BuyButtonClick()
        {
            StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;

            _gameController.StoreController.BuyItem(StoreProduct.ProductType);
            IsSuccess = true;
            ClosePopup();
        }

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            // Both handlers are detached on either result, so one purchase outcome ends the
            // subscription made by BuyButtonClick.
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;
            
            IsSuccess = true;
            LoadingController.Instance.HideInGameLoading();
            Nav.Popup.Register(new PaymentResultParams
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = true,
                CloseCallback = (status) =>
                {
                    // Nothing is granted until the result popup closes. Its close callback records
                    // the purchase with a UTC time, adds the totals to gold and status points,
                    // then rearranges campaign ads.
                    _gameController.ActiveUser.BoughtProducts.Add(new BoughtProduct
                    {
                        ProductType = storeProductExt.ProductType,
                        PurchaseDate = System.DateTime.UtcNow
                    });

                    // Reads the StoreProduct field at the time the callback runs, not the
                    // storeProductExt passed to the handler.
                    _gameController.SetGold(_gameController.GetGold() + StoreProduct.GetTotalCoinAmount());
                    _gameController.SetStatusPoints(_gameController.GetStatusPoints() + StoreProduct.StatusPoints);

                    _gameController.CampaignController.ArrangeCampaignAdvertisements();
                }
            });
            // Runs right after the result popup is registered, before its callback grants
            // anything.
            _gameController.LobbyController.SpecialDealAd.GetComponent<SpecialDealLobbyItem>().Initialize();
        }

        private void StoreControllerOnPurchaseItemFailed(string productId, PurchaseFailureReason purchaseFailureReason, StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            IsSuccess = false;
            LoadingController.Instance.HideInGameLoading();
            // The failure popup has no close callback, so nothing is granted or recorded.
            Nav.Popup.Register(new PaymentResultParams
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = false
            });
        }
    }
}
