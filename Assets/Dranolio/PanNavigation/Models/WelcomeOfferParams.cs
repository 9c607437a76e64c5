/*
 * Navigation parameters for the welcome offer content, opened with default navigation and carrying
 * the list of available product types.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class WelcomeOfferParams : NavParams
    {
        public WelcomeOfferParams()
            : base(ContentType.WelcomeOffer, NavigationType.Default)
        {

        }

        public List<ProductType> AvailableProducts { get; set; }
    }
}
