/*
 * Result of validating a subscription: status points, rank as the Ranks enum and the subscription
 * data.
 */
using SlotExtraLibrary.Helpers.Enums;

namespace Assets.Scripts.Model.DTO
{
    public class SubscriptionValidationResponseDTO
    {
        public SubscriptionValidationResponseDTO() { }

        public long statusPoints { get; set; }
        public Ranks rank { get; set; }
        public SubscriptionDataDTO subscriptionData { get; set; }
    }
} 
