/*
 * Fills one row of the rank benefits list with a rank's name, bonus percentage and colours, marks
 * the user's own rank and asks the list controller to scroll to it.
 */
using Assets.Scripts.Controllers;
using static Assets.Scripts.Controllers.Nav;
using Assets.Scripts.Model;
using Assets.Scripts.View.Popups.ProfileDialogScripts;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using SlotExtraLibrary.Helpers.Enums;

namespace Assets.Scripts.Wof
{
    public class Wof_RankBenefitsItem : MonoBehaviour
    {
        public Text RankText;
        public Text RankMultiplierText;
        private RankBenefits _rankBenefits;
        public Image MyRankBackground;
        public Image RankBorderImage;

        #region Unity Functions
        private ProfilePopup ProfilePopup
        {
            get { return Popup.GetDefinition<ProfilePopup>(); }
        }

        private WofController _wofController
        {
            get { return GameController.Instance.WofController; }
        }
        #endregion

        public void InitializeRankItem(RankBenefits rankBenefits)
        {
            _rankBenefits = rankBenefits;

            // For the user's own rank, the list scrolls to this row; SetScroll sets a fixed
            // position, so the second call below lands on the same row.
            if (GameController.Instance.ActiveUser.Rank == _rankBenefits.Rank)
                _wofController.RankBenefitsController.SetScroll(GetComponent<RectTransform>());

            RankText.text = rankBenefits.Rank.ToString().ToUpperInvariant();
            // BonusPrizes is a factor, so 1.25 shows as +25.00%.
            RankMultiplierText.text = string.Format("+{0:n2}%", (rankBenefits.BonusPrizes - 1) * 100d);
            RankText.color = ProfilePopup.RankColorDict[rankBenefits.Rank];
            RankBorderImage.color = ProfilePopup.RankColorDict[rankBenefits.Rank];
            MyRankBackground.gameObject.SetActive(GameController.Instance.ActiveUser.Rank == rankBenefits.Rank);

            if (GameController.Instance.ActiveUser.Rank == rankBenefits.Rank)
                _wofController.RankBenefitsController.SetScroll(GetComponent<RectTransform>());

            // The highest rank key overrides the name and colour set above.
            if (rankBenefits.Rank == GameController.Instance.ClientConfigData.RankBenefits.Keys.Max())
            {
                RankText.text = "ROYAL DIAMOND";
                RankText.color = Color.yellow;
            }
        }
    }
}
