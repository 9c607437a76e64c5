/*
 * Navigation parameters for the subscription collect content, opened with default navigation and
 * carrying a product type.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class SubscriptionCollectParams : NavParams
    {
        public SubscriptionCollectParams()
            : base(ContentType.SubscriptionCollect, NavigationType.Default)
        {

        }

        public ProductType ProductType { get; set; }
    }
}
