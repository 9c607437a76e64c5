/*
 * Tracks the daily taps on letter tiles that lead to the wheel spin. The first tap sends the claim
 * request whose answer lets the reward bar collect; once taps run out, the tiles are revealed and
 * the spin starts. RemainingTaps is derived from Day and TapsCounter and drives the button text,
 * title and slider position.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;

namespace Assets.Scripts.Wof
{
    public class Wof_TapsController : MonoBehaviour
    {
        private readonly PanLog _log = new PanLog("Wof_TapsController", DebugLevels.Log); 

        public RectTransform TapButton;
        public Text TapButton_Text;
        public Text TapButton_DayText;
        public Text TapsTitleText;
        public Text TapsTitleValue;
        public Image PreviousDayImage;
        public int Day { get; set; }
        /// <summary>
        /// A user with a WofSpin gets one tap; otherwise the tap count equals Day. On Day 3, after
        /// one tap, 2 remain.
        /// </summary>
        public int RemainingTaps
        {
            get
            {
                if (GameController.Instance.ActiveUser.WofSpin > 0)
                {
                    return 1 - TapsCounter;
                }
                return Day - TapsCounter;
            }
        }
        public int TapsCounter;
        public bool IsWofPrizeClaimed;
        private bool _spinHasStarted;
        public Dictionary<int, int> TapsDictionary;
        /// <summary>
        /// Static, so subscribers stay attached until they remove themselves, as HandleCollect
        /// does.
        /// </summary>
        public static event Action WofPrizeClaimed;

        private WofController _wofController;

        private void Awake()
        {
            // Assigned here too, so the subscription does not rely on SetTapsFeatures having run.
            _wofController = GameController.Instance.WofController;
            _wofController.WofLettersController.LetterItemClickAction += LetterItemClickAction;
        }

        public void SetTapsFeatures()
        {
            // Clears the one-shot spin guard for a new round.
            _spinHasStarted = false;
            TapsDictionary = new Dictionary<int, int> { { 1, 1 }, { 2, 2 }, { 3, 3 }, { 4, 4 }, { 5, 5 } };
            // Both tables are keyed 1 to 5, so a RemainingTaps outside that range throws
            // KeyNotFoundException in the lookups below.
            var tapMovements = new Dictionary<int, float> { { 1, -350 }, { 2, -170 }, { 3, 0 }, { 4, 173 }, { 5, 347 } };
            var fillAmounts = new Dictionary<int, float> { { 1, 0 }, { 2, .3f }, { 3, .5f }, { 4, .7f }, { 5, 1f } };
            _wofController = GameController.Instance.WofController;

            TapButton_Text.text = RemainingTaps > 1 ? string.Format("{0} TAPs", RemainingTaps) : string.Format("{0} TAP", RemainingTaps);
            TapButton_DayText.text = string.Format("Day {0}", RemainingTaps);

            //Taps Title Text
            TapsTitleText.text = RemainingTaps > 1 ? string.Format("You Have {0} TAPs", "   ") : string.Format("You Have {0} TAP", "   ");
            // The count goes in TapsTitleValue, not in the title string.
            TapsTitleValue.gameObject.SetActive(true);
            TapsTitleValue.text = RemainingTaps.ToString();

            //Set tap position
            TapButton.localPosition = new Vector2(tapMovements[RemainingTaps], TapButton.localPosition.y);
            //Set fill amount
            PreviousDayImage.fillAmount = fillAmounts[RemainingTaps];
        }

        /// <summary>
        /// At zero taps, the value is hidden and the title is replaced.
        /// </summary>
        public void UpdateTapsTitleText()
        {
            TapsTitleText.text = RemainingTaps > 1 ? string.Format("You Have {0} TAPs", "   ") : string.Format("You Have {0} TAP", "   ");
            if (RemainingTaps <= 0)
            {
                TapsTitleValue.gameObject.SetActive(false);
                TapsTitleText.text = "No Taps Left";
            }
            else
            {
                TapsTitleValue.gameObject.SetActive(true);
                TapsTitleValue.text = RemainingTaps.ToString();
            }
        }

        public void LetterItemClicked()
        {
            // Only the first tap sends the claim request; every tap is counted.
            if (TapsCounter == 0)
            {

                _log.Write("ClaimWofPrizesRequest Sent", string.Empty);

                PanHTTPRequest claimWofPrizes = new PanHTTPRequest(new Uri(ConnectionController.ClaimWofPrize), HTTPMethods.Post, OnClaimWofPrizesRequestFinished);

                claimWofPrizes.SendRequest(PanRequestTypes.Critical);
            }
            TapsCounter++;
            UpdateTapsTitleText();
        }

        private void OnClaimWofPrizesRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            _log.Write("OnClaimWofPrizesRequestFinished", string.Empty);

            // The flag lets a later CollectButtonClick collect at once; the event serves one that
            // is already waiting.
            IsWofPrizeClaimed = true;
            if (WofPrizeClaimed != null)
                WofPrizeClaimed();
        }

        /// <summary>
        /// Fires once per round when taps reach zero: it hides the particles and starts the spin,
        /// then reveals every tile's reward a second later.
        /// </summary>
        private void LetterItemClickAction()
        {
            if (RemainingTaps == 0 && !_spinHasStarted)
            {
                _spinHasStarted = true;
                GameController.Instance.DoAfterGivenTime(1, () =>
                {
                    foreach (var letterItem in _wofController.WofLettersController.LetterItems)
                    {
                        letterItem.MakeRewardVisible();
                    }
                });
                _wofController.WofLettersController.HideParticles();
                _wofController.SpinCanStart();
            }
        }
    }
}
