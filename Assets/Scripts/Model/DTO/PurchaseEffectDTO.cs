/*
 * Common response carrying subscription data after a purchase.
 */
namespace Assets.Scripts.Model.DTO
{
    public class PurchaseEffectDTO : CommonResponseDTO
    {
        public PurchaseEffectDTO()
        {
        }

        public SubscriptionDataDTO subscriptionData { get; set; }
    }
}
