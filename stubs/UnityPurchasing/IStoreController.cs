// Stand-in for Unity IAP's IStoreController (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        /// <summary>
        /// Starts buying the product; the listener hears the outcome on a later frame.
        /// </summary>
        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }
}
