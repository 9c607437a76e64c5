// Stand-in for Unity IAP's InitializationFailureReason (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }
}
