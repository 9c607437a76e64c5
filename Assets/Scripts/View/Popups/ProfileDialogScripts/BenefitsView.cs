/*
 * Fills the rank benefits tab of the profile popup each time it is enabled. On the first enable
 * that finds configured ranks, it spawns one RankItem per entry in ClientConfigData.RankBenefits.
 * It then shows the current and next rank, coloured from ProfilePopup.RankColorDict, and animates
 * the XP slider toward the share of status points earned. SetScroll moves the content panel so a
 * given rank item lands near the top, measuring from the panel position recorded in Start.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanObjectPool;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using SlotExtraLibrary.Helpers.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups.ProfileDialogScripts
{
    public class BenefitsView : MonoBehaviour
    {
        public GameObject RankItemPrefab;
        public Transform RankItemContainer;
        public ScrollRect ScrollRect;
        public RectTransform ContentPanel;
        public Image CurrentRankBorderImage;
        public Text CurrentRankNameText;
        public Image TargetRankBorderImage;
        public Text TargetRankNameText;
        public Slider XpBarSlider;
        public Image XpBarGemImage;
        public Text StatusPointsText;

        public List<RankItem> RankItems;

        /// <summary>
        /// Baseline y of the content panel; every SetScroll offset is added to it.
        /// </summary>
        float _containerYPosition;
        /// <summary>
        /// Keeps rank items from being spawned again on later enables.
        /// </summary>
        bool _rankObjectsCreated;

        private static GameController _gameController { get { return GameController.Instance; } }
        private ProfilePopup ProfilePopup { get { return Nav.Popup.GetDefinition<ProfilePopup>(); } }

        private void Start()
        {
            // Unity runs Start after the first OnEnable, so the baseline is recorded before any
            // SetScroll moves the panel.
            _containerYPosition = ContentPanel.transform.localPosition.y;
        }

        private void OnEnable()
        {
            // Runs on every enable, so the labels and the bar animation refresh each time the view
            // is shown.
            SetBenefitViewDetails();
        }

        void SetBenefitViewDetails()
        {
            var activeProfile = ProfilePopup.CurrentProfile;

            if (!_rankObjectsCreated)
            {
                foreach (var rankBenefits in _gameController.ClientConfigData.RankBenefits.Values)
                {
                    RankItem rankItem = RankItemPrefab.Spawn().GetComponent<RankItem>();
                    rankItem.gameObject.SetActive(true);
                    rankItem.transform.SetParent(RankItemContainer, false);
                    rankItem.transform.localScale = Vector3.one;
                    rankItem.InitializeRankItem(rankBenefits);
                    RankItems.Add(rankItem);
                    // Set inside the loop: with no configured ranks the flag stays false and the
                    // loop is retried on the next enable.
                    _rankObjectsCreated = true;
                }
            }
            
            var currentRank = activeProfile.Rank;

            // Throws KeyNotFoundException for a rank that RankColorDict lacks.
            CurrentRankBorderImage.color = ProfilePopup.RankColorDict[currentRank];
            CurrentRankNameText.text = currentRank.ToString();

            // The target is the next rank value, except at the highest configured rank, where it
            // stays the current rank.
            var targetRank = currentRank == _gameController.ClientConfigData.RankBenefits.Keys.Max()
                ? _gameController.ClientConfigData.RankBenefits.Keys.Max()
                : currentRank + 1;

            TargetRankBorderImage.color = ProfilePopup.RankColorDict[targetRank];
            TargetRankNameText.text = targetRank.ToString();

            float statusBarValue;
            // currentRank + 1 must be a key in RankBenefits, or this indexer throws.
            var targetRankBenefits = _gameController.ClientConfigData.RankBenefits[targetRank];
            if (currentRank == _gameController.ClientConfigData.RankBenefits.Keys.Max())
            {
                StatusPointsText.text = string.Format("{0}", activeProfile.StatusPoints);
                statusBarValue = 1f;
            }
            else
            {
                StatusPointsText.text = string.Format("{0}/{1}", activeProfile.StatusPoints,
                    targetRankBenefits.RequiredStatusPoints);
                // The 1f factor makes the division floating point: 300 points of 1200 required
                // gives 0.25.
                statusBarValue = activeProfile.StatusPoints * 1f / targetRankBenefits.RequiredStatusPoints;
            }
            // Resetting to the 0.014 floor replays the fill animation from the start on every
            // enable.
            XpBarSlider.value = 0.014f;
            _gameController.DoAfterGivenTime(.5f, () =>
            {
                // After a 0.5 second delay, tweens over 1 second to the fraction, raised to at
                // least 0.014; e.g. 0.005 animates to 0.014.
                LeanTween.value(XpBarSlider.gameObject, XpBarSlider.value, statusBarValue < 0.014f ? 0.014f : statusBarValue, 1f)
                    .setOnUpdate((float value) =>
                    {
                        XpBarSlider.value = value;
                    });
            });
        }

        /// <summary>
        /// Scrolls the rank list so the target item sits near the top. Bronze, the lowest rank, keeps
        /// the initial position.
        /// </summary>
        public void SetScroll(RectTransform target)
        {
            if (_gameController.ActiveUser.Rank == Ranks.Bronze)
                return;

            int itemIndex = 0;

            // The four branches subtract 4, 3, 2 or 1 from the target's sibling index for a user
            // at the highest configured rank, one below it, two below it, or lower. E.g. a target
            // at index 6 for a top-rank user gives 2. A small sibling index can give a negative
            // offset, moving the panel below its baseline.
            if (_gameController.ActiveUser.Rank == _gameController.ClientConfigData.RankBenefits.Keys.Max()
                || _gameController.ActiveUser.Rank == _gameController.ClientConfigData.RankBenefits.Keys.Max())
            {
                itemIndex = target.transform.GetSiblingIndex() - 4;
            }
            else if (_gameController.ActiveUser.Rank == _gameController.ClientConfigData.RankBenefits.Keys.Max()
                     || _gameController.ActiveUser.Rank == _gameController.ClientConfigData.RankBenefits.Keys.Max() - 1)
            {
                itemIndex = target.transform.GetSiblingIndex() - 3;
            }
            else if (_gameController.ActiveUser.Rank == _gameController.ClientConfigData.RankBenefits.Keys.Max()
                     || _gameController.ActiveUser.Rank == _gameController.ClientConfigData.RankBenefits.Keys.Max() - 2)
            {
                itemIndex = target.transform.GetSiblingIndex() - 2;
            }
            else
            {
                itemIndex = target.transform.GetSiblingIndex() - 1;
            }

            // ContentPanel must carry a GridLayoutGroup; its cell height is the step per item.
            float cellSize = ContentPanel.GetComponent<GridLayoutGroup>().cellSize.y;

            _gameController.DoAfterFixedUpdate(() =>
            {
                // New y is baseline plus itemIndex times cell height, e.g. 2 × 150 moves it up 300
                // units; z is reset to 0.
                ContentPanel.transform.localPosition = new Vector3(
                    ContentPanel.transform.localPosition.x,
                    _containerYPosition + (itemIndex * cellSize),
                    0);
            });
        }
    }
}
