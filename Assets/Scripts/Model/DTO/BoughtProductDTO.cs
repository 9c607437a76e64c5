/*
 * Purchase record for transfer, with the product type as an integer.
 */
using System;

namespace Assets.Scripts.Model.DTO
{
    public class BoughtProductDTO
    {
        public int productType { get; set; }
        public DateTime purchaseDate { get; set; }
    }
}
