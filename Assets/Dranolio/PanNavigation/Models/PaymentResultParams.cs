/*
 * Navigation parameters for the payment result content, opened with default navigation and
 * carrying whether the payment succeeded.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class PaymentResultParams : NavParams
    {
        public PaymentResultParams()
            : base(ContentType.PaymentResult, NavigationType.Default)
        {

        }

        public bool IsPaymentSuccessful { get; set; }
    }
}
