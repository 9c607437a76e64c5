// Stand-in for the game server (it can't be had here): purchases. A purchase counts only with a
// receipt the billing stand-in issued for that very transaction, which it does only when a test
// approves it (the piggy bank breaks only by such a purchase); subscription checks always fail.
using System;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary.Helpers.Enums;
using SlotExtraLibrary.Helpers.ErrorCodes;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>
        /// Fields productType, transactionId, receipt: verified when the receipt is the billing
        /// stand-in's for that transaction; credits the product's coins (with its and the rank's
        /// bonus percents, as the client counts them) and status points, and for the piggy bank
        /// breaks it into the budget (as PiggyPopup does). Else 402, unverified.
        /// </summary>
        private Reply Purchase(Request r, Player p)
        {
            var transactionId = r.Field("transactionId");
            JObject receipt;
            try { receipt = JObject.Parse(r.Field("receipt") ?? string.Empty); }
            catch (Exception) { return Reply.Lit(new VerifyResponseDTO(), 402); }
            var product = Config.storeProducts.FirstOrDefault(s => s.ProductType == r.IntField("productType", -1));
            if (product == null || string.IsNullOrEmpty(transactionId) || (string)receipt["Store"] != "TestStore" ||
                (string)receipt["TransactionID"] != transactionId)
                return Reply.Lit(new VerifyResponseDTO(), 402);

            var rankBonus = (int)Math.Floor((RankBenefits(p).extraCoins - 1) * 100);
            p.Budget += (long)Math.Floor(product.Coins * (100 + product.BonusCoinPercent + rankBonus) / 100d);
            if (product.ProductType == (int)ProductType.PiggyBank)
            {
                p.Budget += p.PiggyBank;
                p.PiggyBank = 0;
            }
            p.StatusPoints += product.StatusPoints;
            UpdateRank(p);
            p.BoughtProducts.Add(new BoughtProductDTO { productType = product.ProductType, purchaseDate = Now });
            return Reply.Lit(new VerifyResponseDTO { transcationID = transactionId, paymentID = Guid.NewGuid().ToString("N") });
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
        /// No request fields. Breaking the piggy bank needs a verified purchase, which a request
        /// without a receipt is not: 402 with the unchanged budget and piggy bank (the client
        /// reads the body whatever the status).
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
