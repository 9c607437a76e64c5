/*
 * Shows the extra-coin percentage of the current special deal in the lobby, combining the deal
 * product's bonus with the player's rank bonus.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    public class SpecialDealLobbyItem : MonoBehaviour
    {
        #region Public Variables
        public Text ExtraAmountText; 
        #endregion Public Variables

        #region Public Methods

        public void Initialize()
        {
            var specialDeal = GameController.Instance.CampaignController.FindSpecialDeal();

            // With no special deal, the text keeps whatever it showed before.
            if (specialDeal == null)
            {
                return;
            }
            var dealProduct = GameController.Instance.StoreController.StoreProducts.Single(p => p.ProductType == specialDeal);

            // ExtraCoins acts as a multiplier: 1.25 gives (1.25 - 1) * 100 = 25 points, which are
            // added to BonusCoinPercent. The percent sign is then stripped, so only the number
            // shows.
            int rankBonus = Mathf.FloorToInt((float)(GameController.Instance.CurrentRankBenefits.ExtraCoins - 1) * 100);
            ExtraAmountText.text = GetExtraAmountText(dealProduct.BonusCoinPercent + rankBonus).Replace("%",string.Empty);
        }

        #endregion Public Methods

        #region Private Methods

        private string GetExtraAmountText(int extraAmount)
        {
            return string.Format("{0}%", extraAmount);
        } 

        #endregion Private Methods
    }
}
