// Stand-in for Unity IAP's PurchaseProcessingResult (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// What the listener did with a paid purchase: Complete, or Pending until it confirms it with
    /// IStoreController.ConfirmPendingPurchase.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
