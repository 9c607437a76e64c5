/*
 * Navigation parameters for the special deal content, opened with default navigation and carrying
 * a product type.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class SpecialDealParams : NavParams
    {
        public SpecialDealParams()
            : base(ContentType.SpecialDeal, NavigationType.Default)
        {

        }

        public ProductType ProductType { get; set; }
    }
}
