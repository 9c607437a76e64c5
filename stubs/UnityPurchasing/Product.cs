// Stand-in for Unity IAP's Product (Unity IAP can't be had here).
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// Set only by a paid purchase; null otherwise.
        /// </summary>
        public string receipt { get; internal set; }

        /// <summary>
        /// Set only by a paid purchase; null otherwise.
        /// </summary>
        public string transactionID { get; internal set; }
    }
}
