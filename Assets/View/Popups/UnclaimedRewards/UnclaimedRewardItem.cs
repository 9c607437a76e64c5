/*
 * Shows one unclaimed quest reward as a row with an amount, a type sprite and a claim button. The
 * row's sibling index serves as the reward's index, both when asking QuestController to claim and
 * when removing the entry from the active user's UnclaimedQuestRewards. Row order must therefore
 * match list order. A successful result deletes the entry and the row, and closes the unclaimed
 * rewards popup when no entries remain.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanQuestSystem;
using static Assets.Dranolio.PanQuestSystem.QuestReward;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;
using View;

namespace View.Popups.UnclaimedRewards
{
    public class UnclaimedRewardItem : MonoBehaviour
    {
        public Sprite CoinSprite;
        public Sprite XPSprite;
        public Sprite StatusPointSprite;
        public Sprite ExtraSpinSprite;

        public Image RewardImage;

        public Text AmountText;

        public Button ClaimButton;
        public AudioClip QuestClaimAudioClip;

        public QuestRewardItem Reward;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        private void OnEnable()
        {
            // Reward must be set before the row is enabled, since it is read here.
            SetBonusQuestReward(Reward);
            ClaimButton.onClick.AddListener(OnClaimButtonClicked);
        }

        private void OnDisable()
        {
            ClaimButton.onClick.RemoveListener(OnClaimButtonClicked);
        }

        public void OnClaimButtonClicked()
        {
            // Disabled while a claim is pending so another click cannot start a second request.
            ClaimButton.interactable = false;
            // A true return re-enables the button and waits for no result.
            if (_gameController.QuestController.RequestClaimUnclaimedQuestReward(transform.GetSiblingIndex()))
            {
                ClaimButton.interactable = true;
                return;
            }
            // Subscribes per click and unsubscribes on the result, so a row hears only the result of
            // its own claim.
            _gameController.QuestController.QuestRewardClaimed += QuestControllerOnQuestRewardClaimed;
        }

        private void QuestControllerOnQuestRewardClaimed(bool isSuccess, bool isUnclaimed)
        {
            _gameController.QuestController.QuestRewardClaimed -= QuestControllerOnQuestRewardClaimed;
            if (isSuccess)
            {
                if (QuestClaimAudioClip != null)
                {
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, QuestClaimAudioClip);
                }
                // The entry is removed by index before Destroy. Unity destroys the object only at
                // the end of the frame, so sibling indices do not shift yet.
                _gameController.ActiveUser.UnclaimedQuestRewards.RemoveAt(transform.GetSiblingIndex());
                Destroy(gameObject);

                if (_gameController.ActiveUser.UnclaimedQuestRewards.Count == 0)
                {
                    Nav.Popup.Close(ContentType.UnclaimedQuestRewardPopup);
                }
            }
            // On failure the button is enabled again for another try; on success it stays off
            // until the row is gone.
            ClaimButton.interactable = !isSuccess;
        }

        private void OnDestroy()
        {
           // Detaches in case the row is destroyed while a claim result is still pending.
           _gameController.QuestController.QuestRewardClaimed -= QuestControllerOnQuestRewardClaimed;
            ClaimButton.onClick.RemoveAllListeners();
        }

        private void SetBonusQuestReward(QuestRewardItem questRewardItem)
        {
            // N0 groups thousands, so 2500 coins read "2,500 Coins" in an English culture. Status
            // points and extra spins use the singular only for exactly 1.
            AmountText.text = questRewardItem.Amount.ToString("N0");

            switch (questRewardItem.RewardType)
            {
                case QuestRewardType.Coin:
                    AmountText.text = AmountText.text + " Coins";
                    RewardImage.sprite = CoinSprite;
                    break;
                case QuestRewardType.Xp:
                    AmountText.text = AmountText.text + " XP";
                    RewardImage.sprite = XPSprite;
                    break;
                case QuestRewardType.StatusPoint:
                    AmountText.text = AmountText.text + (questRewardItem.Amount == 1 ? " Status Point" : " Status Points");
                    RewardImage.sprite = StatusPointSprite;
                    break;
                case QuestRewardType.ExtraSpin:
                    AmountText.text = AmountText.text + (questRewardItem.Amount == 1 ? " Extra Spin" : " Extra Spins");
                    RewardImage.sprite = ExtraSpinSprite;
                    break;
            }
        }
    }
}
