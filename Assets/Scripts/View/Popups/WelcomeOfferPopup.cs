/*
 * Shows the welcome offer and ends it on the first purchase click. Open reads the product list
 * from WelcomeOfferParams and gives product i to offer item i. While the popup is enabled, every
 * item's BuyClicked goes to one handler, which sets IsSuccess and closes the popup.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.View.Popups
{
    public class WelcomeOfferPopup : PopupView
    {
        public List<WelcomeOfferItem> OfferItems;

        protected void OnEnable()
        {
            foreach (var offerItem in OfferItems)
            {
                offerItem.BuyClicked += WelcomeOfferItemOnBuyClicked;
            }
        }

        protected void OnDisable()
        {
            foreach (var offerItem in OfferItems)
            {
                offerItem.BuyClicked -= WelcomeOfferItemOnBuyClicked;
            }
        }

        protected override void Open(NavParams navParams)
        {
            IsSuccess = false;
            // A NavParams of any other type makes this cast throw InvalidCastException.
            var welcomeOfferParams = (WelcomeOfferParams)navParams;
            InitializeVariables(welcomeOfferParams.AvailableProducts);
            base.Open(navParams);
        }

        public void InitializeVariables(List<ProductType> productTypes)
        {
            // Products are paired with items by position. Offer items past the product count are
            // not reinitialized.
            for (int i = 0; i < productTypes.Count; i++)
            {
                OfferItems[i].InitializeOfferVariables(productTypes[i]);
            }
        }

        private void WelcomeOfferItemOnBuyClicked()
        {
            IsSuccess = true;
            ClosePopup();
        }
    }
}
