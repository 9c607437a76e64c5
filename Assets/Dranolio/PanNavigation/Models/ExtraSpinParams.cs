/*
 * Navigation parameters for the extra spin content, opened with default navigation and carrying
 * the store product it offers.
 */
using Assets.Dranolio.PanNavigation.Models;
using SlotExtraLibrary.Models.Deal;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class ExtraSpinParams : NavParams
    {
        public ExtraSpinParams()
            : base(ContentType.ExtraSpin, NavigationType.Default)
        {

        }
        public StoreProduct ExtraSpinProduct { get; set; }
    }
}
