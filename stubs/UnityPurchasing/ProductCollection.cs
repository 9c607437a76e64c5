// Stand-in for Unity IAP's ProductCollection (Unity IAP can't be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return _products.ToArray(); }
        }

        /// <summary>
        /// The product with the id; null when there is none.
        /// </summary>
        public Product WithID(string id)
        {
            return _products.Find(p => p.definition.id == id);
        }
    }
}
