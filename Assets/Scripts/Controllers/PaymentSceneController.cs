/*
 * Opens and closes the payment screen in one of two modes, a tabbed store or an in-game offer, and
 * chooses which product packs each view builds. OpenStore records the place and optional packs,
 * then opens at once if the store product list is loaded, or waits for StoreProductsListReceived
 * and opens then. While open, the screen listens for VIPController.PopupClose to close itself, and
 * CloseStore resets the views, the selection and the stored packs. AddProductItemToBuyList keeps
 * at most one picked item per product type in SelectedProducts.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.View;
using Assets.Scripts.View.Payment;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class PaymentSceneController : MonoBehaviour
    {
        public View_Payment_Store StorePaymentView;
        public View_Payment_InGame InGamePaymentView;

        public TabControl TabControl;

        public RectTransform VIPTab;
        public RectTransform VIPContainer;

        public GameObject AboutSubs;

        public static event Action<PaymentPlace> PaymentSceneOpened;

        /// <summary>
        /// Must be set before Open whenever no packs are passed, because both modes filter their
        /// default packs from it.
        /// </summary>
        public List<StoreProduct> StoreProducts { get; set; }
        public List<ProductItem> SelectedProducts = new List<ProductItem>();

        public ProductItem CurrentSelectedProduct { get; set; }

        public bool IsOpened { get; set; }

        private PaymentPlace _paymentPlace;
        private List<StoreProduct> _availablePacks;
        private GameController _gameController { get { return GameController.Instance; } }

        protected void Start()
        {
            // The VIP tab is removed for monthly subscribers at start, and for VIP users on Open.
            // Once removed it is no longer found, so later calls remove nothing.
            if( GameController.Instance.ActiveUser.HasActiveMonthlySubscription )
            {
                TabControl.RemoveEntry(TabControl.TabPages.IndexOf(VIPTab.gameObject));
            }
        }

        /// <summary>
        /// A null availablePacks lets Open pick the default packs for the place; a non-null list is
        /// shown as given and forces the view to rebuild.
        /// </summary>
        public void OpenStore( PaymentPlace paymentPlace, List<StoreProduct> availablePacks = null )
        {
            _paymentPlace = paymentPlace;
            _availablePacks = availablePacks;

            if( _gameController.StoreController.StoreProductsList == null )
            {
                _gameController.StoreController.StoreProductsListReceived += StoreController_StoreProductsListReceived;
            }
            else
            {
                Open();
            }
        }

        void StoreController_StoreProductsListReceived()
        {
            // Unsubscribing first makes this a one-shot handler, so later list updates do not
            // reopen the store.
            _gameController.StoreController.StoreProductsListReceived -= StoreController_StoreProductsListReceived;
            Open();
        }

        void Open()
        {
            if( _gameController.ActiveUser.IsVIP )
            {
                TabControl.RemoveEntry(TabControl.TabPages.IndexOf(VIPTab.gameObject));
            }

            IsOpened = true;
            gameObject.SetActive(true);

            // Moves the VIP window into this screen's VIP container and scales it to 1.23 on x and
            // y for this layout.
            GameController.Instance.VipController.MoveVIPWindow(VIPContainer);
            GameController.Instance.VipController.transform.localScale = new Vector3(1.23f, 1.23f, 1);

            if( PaymentSceneOpened != null )
                PaymentSceneOpened.Invoke(_paymentPlace);

            switch( _paymentPlace )
            {
                case PaymentPlace.Store:

                    InGamePaymentView.HideInGamePaymentView();

                    // Products are built on the first opening, and again whenever packs are
                    // passed.
                    if( !StorePaymentView.IsProductsCreated || _availablePacks != null )
                    {
                        if( _availablePacks == null )
                        {
                            // The default store set is every product whose ProductType is at or
                            // below Pack9 in enum order.
                            _availablePacks = StoreProducts.FindAll(( sp ) => sp.ProductType <= ProductType.Pack9);
                        }

                        StorePaymentView.Initialize(_availablePacks);
                    }

                    TabControl.SelectTab(0);
                    StorePaymentView.gameObject.SetActive(true);

                    break;

                case PaymentPlace.InGame:

                    StorePaymentView.gameObject.SetActive(false);

                    InGamePaymentView.ShowInGamePaymentView();

                    if( !InGamePaymentView.IsProductsCreated || _availablePacks != null )
                    {
                        if( _availablePacks == null )
                        {
                            // The in-game offer shows only the Pack1 and Pack2 packs.
                            _availablePacks = StoreProducts.FindAll(( sp ) => sp.ProductType == ProductType.Pack1 || sp.ProductType == ProductType.Pack2);
                        }

                        InGamePaymentView.CreateStoreProductItems(_availablePacks);
                    }

                    break;
            }

            gameObject.SetActive(true);
            // Paired with the unsubscribe at the top of CloseStore; closing the VIP popup closes
            // the whole store.
            VIPController.PopupClose += CloseStore;
        }

        public void CloseStore()
        {
            VIPController.PopupClose -= CloseStore;

            if( AboutSubs.activeSelf )
                AboutSubs.SetActive(false);

            StorePaymentView.gameObject.SetActive(false);

            InGamePaymentView.HideInGamePaymentView();

            SelectedProducts.Clear();

            gameObject.SetActive(false);

            IsOpened = false;

            // With this reset to null, the next OpenStore without packs reuses the product items
            // already built instead of rebuilding the last custom list.
            _availablePacks = null;
        }

        /// <summary>
        /// Matching is by ProductType, not by item, so a second item of the same type is ignored
        /// and the first one stays selected.
        /// </summary>
        public void AddProductItemToBuyList( ProductItem productItem )
        {
            ProductItem similarProductItemCheck = SelectedProducts.Find(sp => sp.StoreProduct.ProductType == productItem.StoreProduct.ProductType);

            if( similarProductItemCheck != null )
                return;

            SelectedProducts.Add(productItem);
        }

        /// <summary>
        /// Looks up by ProductType first and returns when no item of that type is selected.
        /// </summary>
        public void RemoveProductItemToBuyList( ProductItem productItem )
        {
            ProductItem similarProductItemCheck = SelectedProducts.Find(sp => sp.StoreProduct.ProductType == productItem.StoreProduct.ProductType);

            if( similarProductItemCheck == null )
                return;

            SelectedProducts.Remove(productItem);
        }
    }
}
