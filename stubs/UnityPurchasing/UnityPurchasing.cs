// Stand-in for Unity IAP's UnityPurchasing (Unity IAP and the app stores can't be had here): a billing
// stand-in that answers unpaid. It lists the products it was given, and every purchase fails with
// PaymentDeclined. Only a test's own call to ApproveNextPurchaseForTest lets one purchase through;
// nothing in the program, no setting, key, receipt or date does.
using System.Threading;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private const float PaymentSheetSeconds = 0.5f;

        private static int _approvedPurchases;
        private static int _lastTransaction;

        /// <summary>
        /// Connects the listener to the store: OnInitialized with the products of the builder (or
        /// OnInitializeFailed when it has none) at the start of the next frame.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing.Initialize " + builder.Products.Count + " products");
            var controller = new Controller(listener, new ProductCollection(builder.Products));
            UnityHost.Post(() =>
            {
                if (builder.Products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(controller);
            });
        }

        /// <summary>
        /// For tests only: lets the next purchase be paid.
        /// </summary>
        public static void ApproveNextPurchaseForTest()
        {
            Interlocked.Increment(ref _approvedPurchases);
        }

        private class Controller : IStoreController
        {
            private readonly IStoreListener _listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    Debug.Log("UnityPurchasing: no product " + productId);
                    AfterPaymentSheet(() => _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), null), PurchaseFailureReason.ProductUnavailable));
                    return;
                }

                if (Interlocked.Decrement(ref _approvedPurchases) < 0)
                {
                    Interlocked.Increment(ref _approvedPurchases);
                    Debug.Log("UnityPurchasing: payment for " + productId + " declined");
                    AfterPaymentSheet(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }

                var transactionId = "test-transaction-" + (++_lastTransaction);
                product.transactionID = transactionId;
                product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"test approval\"}";
                Debug.Log("UnityPurchasing: test purchase of " + productId + " approved");
                AfterPaymentSheet(() => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }

            /// <summary>
            /// The store's payment sheet is up a moment (PaymentSheetSeconds of game time) before it
            /// answers, as a store does; the game shows its loading meanwhile.
            /// </summary>
            private static void AfterPaymentSheet(System.Action answer)
            {
                var due = Time.time + PaymentSheetSeconds;
                System.Action check = null;
                check = () =>
                {
                    if (Time.time < due)
                        return;
                    UnityHost.Tick -= check;
                    answer();
                };
                UnityHost.Tick += check;
            }

            public void ConfirmPendingPurchase(Product product)
            {
                Debug.Log("UnityPurchasing.ConfirmPendingPurchase " + product.definition.id);
            }
        }
    }
}
