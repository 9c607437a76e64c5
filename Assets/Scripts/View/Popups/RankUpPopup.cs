/*
 * Shows the rank-up popup for the active user's current rank, building a feature list from that
 * rank's entry in the client config's RankBenefits. The text is filled before base.Open. The rank
 * colour from the profile popup is applied afterwards to the header outline, the shine and the
 * rank text's Outline.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.View.Popups.ProfileDialogScripts;
using SlotExtraLibrary.Helpers.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class RankUpPopup : PopupView
    {
        public Text RankText;
        public Text RankFeatureText;
        public TextMeshProUGUI Header;
        public Image Shine;

        private Ranks _currentRank;
        private int _extraCoins;
        private int _bonusPrizes;

        private readonly PanLog _log = new PanLog("RankUpPopup");

        private ProfilePopup ProfilePopup
        {
            get { return Nav.Popup.GetDefinition<ProfilePopup>(); }
        }

        protected override void Open(NavParams navParams)
        {
            _currentRank = GameController.Instance.ActiveUser.Rank;
            // Multipliers are rounded to whole percents: ExtraCoins 1.25 gives Math.Round(25.0) =
            // 25, shown as "+25% MORE coins". The current rank must be a key of RankBenefits.
            _extraCoins = (int)Math.Round((GameController.Instance.ClientConfigData.RankBenefits[_currentRank].ExtraCoins - 1) * 100);
            _bonusPrizes = (int)Math.Round((GameController.Instance.ClientConfigData.RankBenefits[_currentRank].BonusPrizes - 1) * 100);
            RankText.text = _currentRank.ToString();
            RankFeatureText.text = "+" + +_extraCoins + "% MORE coins\n+" + _bonusPrizes + "% BONUS coins";
            if (GameController.Instance.ClientConfigData.RankBenefits[_currentRank].IsVipRoomAvailable)
            {
                RankFeatureText.text += "\nVIP room AVAILABLE";
            }
            // Compares Ranks enum values, so Gold and every rank with a higher value add this
            // line.
            if (_currentRank >= Ranks.Gold)
            {
                RankFeatureText.text += "\nAll slots AVAILABLE";
            }
            base.Open(navParams);

            Color rankColor = ProfilePopup.RankColorDict[_currentRank];
            Header.outlineColor = rankColor;
            Shine.color = rankColor;
            RankText.GetComponent<Outline>().effectColor = rankColor;
        }

        /// <summary>
        /// The button sound plays only while sound is on; the popup closes either way.
        /// </summary>
        public void OnAwesomeClick()
        {
            if (AudioController.Instance.SoundStatus == SoundStatus.On)
            {
                AudioController.Instance.GeneralButtonAudioSource.Play();
            }
            
            Close();
        }
    }
}
