// Stand-in for Unity IAP's PurchaseFailureReason (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined,
        UserCancelled,
        Unknown
    }
}
