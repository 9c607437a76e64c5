/*
 * Pairs a purchased product type with its purchase date.
 */
using System;

namespace Assets.Scripts.Model
{
    public class BoughtProduct
    {
        public ProductType ProductType;
        public DateTime PurchaseDate;
    }
}
