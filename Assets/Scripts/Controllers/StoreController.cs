using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using BestHTTP;
using LitJson;
using SlotExtraLibrary.Models.Deal;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// The store over Unity IAP. A purchase counts only when billing reports it paid and the
    /// server then verifies it; until both, nothing is reported as bought and billing keeps the
    /// purchase pending.
    /// </summary>
    public class StoreController : IStoreListener
    {
        /// <summary>
        /// Why a purchase failed on this side, beside billing's own reason; NA when billing gave
        /// the reason.
        /// </summary>
        public enum AdditionalNote
        {
            NA,
            StoreNotInitialized,
            ProductNotFound,
            VerificationFailed
        }

        #region DELEGATES

        public static event Action<ProductType> PurchaseItemStarted;
        public static event Action<StoreProductExt> PurchaseItemSuccessful;
        public static event Action<string, PurchaseFailureReason, AdditionalNote> PurchaseItemFailed;

        public event Action StoreProductsListReceived;
        public event Action StoreProductsListReceiveFailed;
        /// <summary>
        /// Raised after each subscription check with the VIP status and whether it flipped.
        /// </summary>
        public event Action<bool, bool> SubscriptionVerified;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The products the server sells, from the general info.
        /// </summary>
        public List<StoreProduct> StoreProducts { get; set; }

        /// <summary>
        /// The products billing knows, with their prices; null until billing is initialized.
        /// </summary>
        public List<Product> StoreProductsList;

        #endregion

        #region FIELDS

        private IStoreController _storeController;
        private bool _isInitializing;
        private readonly PanLog _log = new PanLog(typeof(StoreController).Name, DebugLevels.Log);

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// Registers every product under its Google item key, the key StoreProductExt matches, at
        /// its euro price.
        /// Once initialized (or while initializing) a second call does nothing and raises nothing.
        /// </summary>
        public void InitializePurchasing()
        {
            if (IsInitialized() || _isInitializing)
                return;

            var builder = ConfigurationBuilder.Instance();
            foreach (var storeProduct in StoreProducts)
            {
                if (string.IsNullOrEmpty(storeProduct.ItemKeyGoogle))
                    continue;
                builder.AddProduct(storeProduct.ItemKeyGoogle, storeProduct.IsAutoRenewSubscription
                    ? UnityEngine.Purchasing.ProductType.Subscription
                    : UnityEngine.Purchasing.ProductType.Consumable, storeProduct.PriceInEUR);
            }
            _isInitializing = true;
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return _storeController != null;
        }

        public void OnInitialized(IStoreController controller)
        {
            _isInitializing = false;
            _storeController = controller;
            StoreProductsList = controller.products.all.ToList();
            _log.Write("Purchasing initialized with " + StoreProductsList.Count + " products.");
            if (StoreProductsListReceived != null) StoreProductsListReceived();

            // The subscription state may have changed while the game was closed.
            VerifySubscription(FindOwnedSubscription(), null);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _isInitializing = false;
            _log.Error("Purchasing initialization failed: " + error, "OnInitializeFailed");
            if (StoreProductsListReceiveFailed != null) StoreProductsListReceiveFailed();
        }

        #endregion

        #region PURCHASE OPERATIONS

        /// <summary>
        /// PurchaseItemStarted is raised first, then exactly one of PurchaseItemSuccessful or
        /// PurchaseItemFailed, possibly during this call.
        /// </summary>
        public void BuyItem(ProductType productType)
        {
            if (PurchaseItemStarted != null) PurchaseItemStarted(productType);

            var storeProduct = StoreProducts == null ? null : StoreProducts.Find(p => p.ProductType == productType);
            var productId = storeProduct == null ? productType.ToString() : storeProduct.ItemKeyGoogle;
            if (!IsInitialized())
            {
                FirePurchaseItemFailed(productId, PurchaseFailureReason.PurchasingUnavailable, AdditionalNote.StoreNotInitialized);
                return;
            }

            var product = storeProduct == null ? null : _storeController.products.WithID(storeProduct.ItemKeyGoogle);
            if (product == null)
            {
                FirePurchaseItemFailed(productId, PurchaseFailureReason.ProductUnavailable, AdditionalNote.ProductNotFound);
                return;
            }

            _log.Write("Purchase started: " + productId);
            _storeController.InitiatePurchase(product.definition.id);
        }

        /// <summary>
        /// Billing says paid. The purchase stays pending with billing until the server has
        /// verified it.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            _log.Write("Billing reports paid: " + args.purchasedProduct.definition.id);
            VerifyPurchase(args.purchasedProduct);
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            _log.Write("Purchase failed: " + failureReason);
            FirePurchaseItemFailed(product == null ? string.Empty : product.definition.id, failureReason, AdditionalNote.NA);
        }

        /// <summary>
        /// Billing keeps the receipts of owned subscriptions, so restoring has the server validate
        /// them again.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                _log.Error("RestorePurchases before purchasing is initialized!", "RestorePurchases");
                return;
            }
            VerifySubscription(FindOwnedSubscription(), null);
        }

        #endregion

        #region SERVER VERIFICATION

        /// <summary>
        /// The server checks the receipt and answers the transaction it verified; any other answer
        /// fails the purchase and leaves it unconfirmed.
        /// </summary>
        private void VerifyPurchase(Product product)
        {
            var productId = product.definition.id;
            var storeProduct = StoreProducts.Find(p => p.ItemKeyGoogle == productId);
            if (storeProduct == null)
            {
                FirePurchaseItemFailed(productId, PurchaseFailureReason.ProductUnavailable, AdditionalNote.ProductNotFound);
                return;
            }

            var request = new PanHTTPRequest(new Uri(ConnectionController.PurchaseUrl), HTTPMethods.Post, (originalRequest, response) =>
            {
                var verifyResponse = response != null && response.StatusCode == 200
                    ? JsonMapper.ToObject<VerifyResponseDTO>(response.DataAsText)
                    : null;
                if (verifyResponse == null || string.IsNullOrEmpty(verifyResponse.transcationID) || verifyResponse.transcationID != product.transactionID)
                {
                    _log.Error("Purchase is not verified: " + productId, "VerifyPurchase");
                    FirePurchaseItemFailed(productId, PurchaseFailureReason.Unknown, AdditionalNote.VerificationFailed);
                    return;
                }

                _storeController.ConfirmPendingPurchase(product);
                Action fireSuccessful = () =>
                {
                    if (PurchaseItemSuccessful != null) PurchaseItemSuccessful(new StoreProductExt(storeProduct.ProductType));
                };
                if (storeProduct.IsAutoRenewSubscription)
                    VerifySubscription(product, fireSuccessful);
                else
                    GetPurchaseEffect(verifyResponse.paymentID, fireSuccessful);
            });
            request.AddField("productType", ((int)storeProduct.ProductType).ToString());
            request.AddField("productId", productId);
            request.AddField("transactionId", product.transactionID ?? string.Empty);
            request.AddField("receipt", product.receipt ?? string.Empty);
            request.AddField("amount", product.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture));
            request.AddField("currency", product.metadata.isoCurrencyCode ?? string.Empty);
            request.AddField("quantity", "1");
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Asks what a verified payment changed; only the subscription is carried. A failed request
        /// still lets the purchase count, since the server has verified it.
        /// </summary>
        private void GetPurchaseEffect(string paymentId, Action onDone)
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.GetPurchaseEffectUrl), HTTPMethods.Post, (originalRequest, response) =>
            {
                if (response != null && response.StatusCode == 200)
                {
                    var purchaseEffect = JsonMapper.ToObject<PurchaseEffectDTO>(response.DataAsText);
                    if (purchaseEffect.subscriptionData != null)
                        ApplySubscriptionData(purchaseEffect.subscriptionData);
                }
                else
                {
                    _log.Error("GetPurchaseEffect failed: " + (response == null ? 0 : response.StatusCode), "GetPurchaseEffect");
                }
                onDone();
            });
            request.AddField("paymentId", paymentId ?? string.Empty);
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Sends the subscription receipt billing holds, if any, and takes the server's status
        /// points, rank and subscription as they are.
        /// </summary>
        private void VerifySubscription(Product subscription, Action onDone)
        {
            var wasVip = _gameController.ActiveUser.IsVIP;
            var request = new PanHTTPRequest(new Uri(ConnectionController.VerifySubscriptionUrl), HTTPMethods.Post, (originalRequest, response) =>
            {
                if (response != null && response.StatusCode == 200)
                {
                    var validation = JsonMapper.ToObject<SubscriptionValidationResponseDTO>(response.DataAsText);
                    var rankChanged = _gameController.ActiveUser.Rank != validation.rank;
                    _gameController.ActiveUser.Rank = validation.rank;
                    _gameController.SetStatusPoints(validation.statusPoints);
                    if (validation.subscriptionData != null)
                        ApplySubscriptionData(validation.subscriptionData);
                    if (rankChanged)
                        _gameController.FireRankChanged(_gameController.ClientConfigData.RankBenefits[validation.rank]);

                    var isVip = _gameController.ActiveUser.IsVIP;
                    if (SubscriptionVerified != null) SubscriptionVerified(isVip, isVip != wasVip);
                }
                else
                {
                    _log.Error("VerifySubscription failed: " + (response == null ? 0 : response.StatusCode), "VerifySubscription");
                }
                if (onDone != null) onDone();
            });
            if (subscription != null)
            {
                request.AddField("productId", subscription.definition.id);
                request.AddField("transactionId", subscription.transactionID ?? string.Empty);
                request.AddField("receipt", subscription.receipt ?? string.Empty);
            }
            request.SendRequest(PanRequestTypes.Critical);
        }

        #endregion

        #region HELPER METHODS

        /// <summary>
        /// Copies into the user's existing object, since views keep a reference to it.
        /// </summary>
        private void ApplySubscriptionData(SubscriptionDataDTO subscriptionDataDto)
        {
            var fromServer = new SubscriptionData(subscriptionDataDto);
            var subscriptionData = _gameController.ActiveUser.SubscriptionData;
            subscriptionData.SubscriptionType = fromServer.SubscriptionType;
            subscriptionData.RetentionRewardAmount = fromServer.RetentionRewardAmount;
            subscriptionData.RetentionStatusPointsAmount = fromServer.RetentionStatusPointsAmount;
            subscriptionData.SubscriptionStartDate = fromServer.SubscriptionStartDate;
            subscriptionData.SubscriptionEndDate = fromServer.SubscriptionEndDate;
            subscriptionData.LastSubscriptionRewardClaimDate = fromServer.LastSubscriptionRewardClaimDate;
        }

        private Product FindOwnedSubscription()
        {
            return StoreProductsList.FirstOrDefault(p => !string.IsNullOrEmpty(p.receipt) &&
                StoreProducts.Exists(sp => sp.IsAutoRenewSubscription && sp.ItemKeyGoogle == p.definition.id));
        }

        private void FirePurchaseItemFailed(string productId, PurchaseFailureReason failureReason, AdditionalNote additionalNote)
        {
            if (PurchaseItemFailed != null) PurchaseItemFailed(productId, failureReason, additionalNote);
        }

        #endregion
    }
}
