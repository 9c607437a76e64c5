/*
 * Navigation parameters for the subscription promotion content, opened with default navigation and
 * carrying a product type.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class SubscriptionPromotionParams : NavParams
    {
        public SubscriptionPromotionParams()
            : base(ContentType.SubscriptionPromotion, NavigationType.Default)
        {

        }

        public ProductType ProductType { get; set; }
    }
}
