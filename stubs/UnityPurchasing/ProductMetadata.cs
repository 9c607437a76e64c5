// Stand-in for Unity IAP's ProductMetadata (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unlike Unity IAP's ProductMetadata, this has no localizedTitle or localizedDescription, and
    /// its constructor is internal.
    /// </summary>
    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString, decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }

        public string localizedPriceString { get; private set; }

        public decimal localizedPrice { get; private set; }

        public string isoCurrencyCode { get; private set; }
    }
}
