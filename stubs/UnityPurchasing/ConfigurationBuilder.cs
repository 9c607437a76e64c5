// Stand-in for Unity IAP's ConfigurationBuilder (Unity IAP can't be had here): the products the store
// is asked to list.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<Product> _products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        internal List<Product> Products
        {
            get { return _products; }
        }

        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Adds a product; the store lists it with the given price, e.g. "4.99 EUR".
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, decimal price = 0m, string isoCurrencyCode = "EUR")
        {
            var priceString = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + isoCurrencyCode;
            _products.Add(new Product(new ProductDefinition(id, type), new ProductMetadata(priceString, price, isoCurrencyCode)));
            return this;
        }
    }
}
