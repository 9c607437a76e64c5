// Stand-in for the game server (it can't be had here): purchases. This server has no billing,
// so no payment is ever verified: every purchase and subscription check answers failure, and the
// piggy bank (bought with a purchase) is never broken.
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary.Helpers.Enums;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>
        /// Any fields (receipt, product): refused, 402 with the unverified VerifyResponseDTO.
        /// </summary>
        private Reply Purchase(Request r, Player p)
        {
            return Reply.Lit(new VerifyResponseDTO(), 402);
        }

        /// <summary>
        /// Any fields: refused, 402 with the player's unchanged status and subscription.
        /// </summary>
        private Reply ValidateSubscription(Request r, Player p)
        {
            return Reply.Lit(new SubscriptionValidationResponseDTO
            {
                statusPoints = p.StatusPoints,
                rank = (Ranks)p.Rank,
                subscriptionData = p.Subscription
            }, 402);
        }

        /// <summary>
        /// No request fields: the subscription the player's purchases gave (none here).
        /// </summary>
        private Reply GetPurchaseEffect(Request r, Player p)
        {
            return Reply.Lit(new PurchaseEffectDTO { subscriptionData = p.Subscription });
        }

        /// <summary>
        /// No request fields. Breaking the piggy bank needs a verified purchase, which this server
        /// never has: 402 with the unchanged budget and piggy bank (the client reads the body
        /// whatever the status).
        /// </summary>
        private Reply PurchasePiggyBank(Request r, Player p)
        {
            return Reply.Lit(new PurchasePiggyBankResponseDTO { budget = p.Budget, piggyBank = p.PiggyBank }, 402);
        }

        /// <summary>
        /// No request fields. Pays the subscription's daily reward once a day while it runs.
        /// </summary>
        private Reply ClaimSubscriptionReward(Request r, Player p)
        {
            var s = p.Subscription;
            if (s.subscriptionType <= 0 || s.subscriptionEndDate <= Now)
                return Reply.Error(400, ErrorCodes.SubscriptionAlreadyFinished);
            if (s.lastSubscriptionRewardClaimDate.AddDays(1) > Now)
                return Reply.Error(400, ErrorCodes.SubscriptionRewardAlreadyClaimed);
            s.lastSubscriptionRewardClaimDate = Now;
            p.Budget += s.retentionRewardAmount;
            p.StatusPoints += s.retentionStatusPointsAmount;
            UpdateRank(p);
            return Reply.Ok();
        }
    }
}
