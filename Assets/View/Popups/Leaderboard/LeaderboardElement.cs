/*
 * Fills one leaderboard row: the rank shown as a medal or text, a VIP crown and the rank change as
 * a signed, coloured number with an arrow sprite. Each setter works on its own fields, so they may
 * be called in any order.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers.Loading;
using PanLog = Assets.Dranolio.PanLog.PanLog;
using UnityEngine;
using UnityEngine.UI;

namespace View.Popups.Leaderboard
{
    public class LeaderboardElement : MonoBehaviour
    {
        public Text PlaceText;
        public Image PlaceBackground;
        public Sprite FirstPlace;
        public Sprite SecondPlace;
        public Sprite ThirdPlace;
        public Text NameText;
        public Text GainedCoinText;
        public Image BackgroundImage;
        public Image FacebookProfileImage;
        public Image AvatarBorder;
        public Image VIPCrown;

        public Image _differenceImage;
        public Text _differenceText;
        public Sprite _positiveDiffSprite;
        public Sprite _negativeDiffSprite;

        public void SetPlaceImage(int rank)
        {
            // Ranks 1 to 3 show a medal sprite instead of the rank text; any other rank shows the
            // text.
            PlaceBackground.enabled = rank >= 1 && rank <= 3;
            PlaceText.enabled = !PlaceBackground.enabled;

            // Ranks outside 1 to 3 leave the old sprite in place, but the background is already
            // hidden.
            switch (rank)
            {
                case 1:
                    PlaceBackground.sprite = FirstPlace;
                    break;
                case 2:
                    PlaceBackground.sprite = SecondPlace;
                    break;
                case 3:
                    PlaceBackground.sprite = ThirdPlace;
                    break;
            }
        }

        /// <summary>
        /// A row without a crown assigned is skipped, so this may be called on every row.
        /// </summary>
        public void SetVIPCrown(bool isActive)
        {
            if (VIPCrown == null)
                return;

            VIPCrown.gameObject.SetActive(isActive);
        }
        
        /// <summary>
        /// Zero hides both the image and the text and leaves their old sprite, text and colour in
        /// place. A difference of 3 shows "+3" in green with the positive sprite; -2 shows "-2" in
        /// red, the minus sign coming from ToString.
        /// </summary>
        public void SetRankDifference(int rankDifference)
        {
            _differenceText.enabled = _differenceImage.enabled = (rankDifference != 0);
            if (rankDifference > 0)
            {
                _differenceImage.sprite = _positiveDiffSprite;
                _differenceText.text = "+" + rankDifference;
                _differenceText.color = Color.green;
            } else if (rankDifference < 0)
            {
                _differenceImage.sprite = _negativeDiffSprite;
                _differenceText.text = rankDifference.ToString();
                _differenceText.color = Color.red;
            }
        }
    }
}
