// Stand-in for Unity IAP's IStoreListener (Unity IAP can't be had here): what the game implements to
// hear from the store. Every call comes on the main thread.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);

        void OnInitializeFailed(InitializationFailureReason error);

        /// <summary>
        /// A purchase was paid.
        /// </summary>
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }
}
