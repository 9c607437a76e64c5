/*
 * Fills one row of the rank benefits table from a RankBenefits entry and highlights the row for
 * the active user's rank. Colours come from the profile popup's RankColorDict, and percentages
 * come from the entry's multipliers. The plus or minus cells come from flags or rank thresholds.
 * For the user's own row, the row's RectTransform is passed to the benefits view's SetScroll after
 * a delay, both on first fill and each time the row is enabled again.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using SlotExtraLibrary.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Enums = SlotExtraLibrary.Helpers.Enums;

namespace Assets.Scripts.View.Popups.ProfileDialogScripts
{
    public class RankItem : MonoBehaviour
    {
        public Image RankBorderImage;
        public Text RankNameText;
        public Text ExtraCoinsText;
        public Text BonusPrizesText;
        public Text VipRoomText;
        public Text VipSupoortText;
        public Text AllSlotsText;
        public Image MyRankBackgroundImage;

        private RankBenefits _rankBenefits;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }
        private ProfilePopup ProfilePopup
        {
            get { return Nav.Popup.GetDefinition<ProfilePopup>(); }
        }

        private void OnEnable()
        {
            // OnEnable can run before InitializeRankItem has stored an entry, so nothing happens
            // until one exists.
            if (_rankBenefits != null)
            {
                MyRankBackgroundImage.gameObject.SetActive(_rankBenefits.Rank == _gameController.ActiveUser.Rank);
                if (_rankBenefits.Rank == _gameController.ActiveUser.Rank)
                {
                    _gameController.DoAfterGivenTime(0.2f, () =>
                    {
                        ProfilePopup.BenefitsView.SetScroll(GetComponent<RectTransform>());
                    });
                }
                
            }
            
        }

        public void InitializeRankItem(RankBenefits rankBenefits)
        {
            _rankBenefits = rankBenefits;

            RankBorderImage.color = ProfilePopup.RankColorDict[rankBenefits.Rank];
            RankNameText.text = rankBenefits.Rank.ToString().ToUpperInvariant();
            RankNameText.color = ProfilePopup.RankColorDict[rankBenefits.Rank];
            // Multipliers become percent gains: 1.25 gives (1.25 - 1) * 100 = 25, shown as "+25%".
            // G15 caps the number at 15 significant digits.
            ExtraCoinsText.text = string.Format("+{0:G15}%", (rankBenefits.ExtraCoins - 1) * 100);
            BonusPrizesText.text = string.Format("+{0:G15}%", (rankBenefits.BonusPrizes - 1) * 100);
            VipRoomText.text = rankBenefits.IsVipRoomAvailable ? "+" : "-";
            // Both cells compare Ranks enum values, so every rank whose value is at or above
            // Platinum or Gold also gets a plus.
            VipSupoortText.text = _rankBenefits.Rank >= Enums.Ranks.Platinum ? "+" : "-";
            AllSlotsText.text = _rankBenefits.Rank >= Enums.Ranks.Gold ? "+" : "-";

            MyRankBackgroundImage.gameObject.SetActive(rankBenefits.Rank == _gameController.ActiveUser.Rank);
            if (rankBenefits.Rank == _gameController.ActiveUser.Rank)
            {
                _gameController.DoAfterFixedUpdate(() =>
                {
                    ProfilePopup.BenefitsView.SetScroll(GetComponent<RectTransform>());
                });
            }

            // This runs after the name and colour were set, so the highest rank key in the config
            // overrides both.
            if (rankBenefits.Rank == GameController.Instance.ClientConfigData.RankBenefits.Keys.Max())
            {
                RankNameText.text = "ROYAL DIAMOND";
                RankNameText.color = Color.yellow;
            }
        }
    }
}
