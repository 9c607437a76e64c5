// Stand-in for Unity IAP's ProductType (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
