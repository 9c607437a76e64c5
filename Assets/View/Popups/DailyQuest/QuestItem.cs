/*
 * Shows one quest as a row: its slot icon, description, progress slider and reward. It also
 * handles the claim for that quest. CreateQuest fills the row from the quest's first task and
 * subscribes to that task's progress events, so the slider animates as progress comes in. A claim
 * click raises ClaimClicked with the quest's index for the owning popup, locks the button, and
 * listens once for the controller's claim result. A success marks the quest claimed and plays the
 * completion animation.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace View.Popups.DailyQuest
{
    public class QuestItem : MonoBehaviour
    {
        private readonly PanLog _log = new PanLog("QuestItem", DebugLevels.Log);

        public Sprite CoinSprite;
        public Sprite XPSprite;
        public Sprite StatusPointSprite;
        public Sprite ExtraSpinSprite;

        public Image RewardImage;
        public Image QuestImage;
        public Image QuestCompletedImage;
        public Text QuestText;
        public Text RewardText;
        public Slider QuestProgressSlider;
        public Text QuestProgressCount;
        public Text QuestRewardAmountText;
        public Button ClaimButton;
        public GameObject RewardItem;
        public VerticalLayoutGroup InProgressGroup;

        public AudioClip ClaimAudioClip;

        public event Action<int> ClaimClicked;
        
        private int _maxProgress;
        private long _currentProgress;
        private QuestProgress _quest;
        private float _multiplier;
        
        /// <summary>
        /// Not used by any member shown here.
        /// </summary>
        public static List<QuestProgress> QuestProgresses;

        private int _index;

        public event Action<int> QuestCompleted;

        public Image CompletedImageBg;
        public Image CompletedImageOk;
        public ParticleSystem CompletedExplosionParticles;
        
        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        /// <summary>
        /// Returns without filling anything when the quest has no tasks. Only the first task drives
        /// the icon, target, text and progress.
        /// </summary>
        public void CreateQuest(QuestProgress quest, int index)
        {
            if (quest.TaskProgresses.Count == 0)
            {
                return;
            }
            
            _quest = quest;
            _index = index;

            ClaimButton.onClick.AddListener(OnClaimButtonClick);

            var taskProgress = quest.TaskProgresses[0];

            // A SlotId below 1 uses the icon named "AnySlot". Otherwise the icon is looked up by
            // the slot's name.
            SetImage(taskProgress.Task.SlotId < 1 ? "AnySlot" : _gameController.GetSlotInfoById(taskProgress.Task.SlotId).Name);
            SetMaxProgress(taskProgress.Task.TargetValue);
            SetQuestText(taskProgress.Task.Description);
            // SetMaxProgress has just reset the count to 0, so this animates from 0 up to the
            // stored progress.
            IncreaseProgress(taskProgress.Progress);

            // QuestCompleted reaches only handlers attached before this call. The popup attaches
            // its handler before calling CreateQuest.
            if (_quest.IsCompleted() && QuestCompleted != null)
            {
                QuestCompleted(_index);
            }

            if (_quest.IsClaimed)
            {
                RewardItem.gameObject.SetActive(false);
                QuestRewardAmountText.gameObject.SetActive(false);
                RewardImage.gameObject.SetActive(false);
                ClaimButton.gameObject.SetActive(false);
                QuestCompletedImage.gameObject.SetActive(true);
                CompletedImageOk.gameObject.SetActive(true);
            }
            else
            {
                SetQuestReward(quest.Reward.Rewards[0].RewardType, quest.Reward.Rewards[0].Amount);
                // An unfinished quest has nothing to claim yet. The claim button's parent is moved
                // under this row, its listeners are removed, and it is hidden. The reward icon is
                // enlarged to fill the space.
                if (taskProgress.Progress < taskProgress.Task.TargetValue)
                {
                    ClaimButton.transform.parent.SetParent(transform);
                    ClaimButton.onClick.RemoveAllListeners();
                    ClaimButton.gameObject.SetActive(false);
                    RewardItem.transform.localScale *= 1.5f;
                }

                GameController.Instance.DoAfterGivenTime(0.25f, () => InProgressGroup.enabled = true);
            }

            // Only the first task is subscribed, which matches what the row displays.
            taskProgress.ProgressMade += TaskProgressOnProgressMade;
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added has no effect, so unsubscribing from every
            // task is harmless.
            foreach (var taskProgress in _quest.TaskProgresses)
            {
                taskProgress.ProgressMade -= TaskProgressOnProgressMade;
            }
        }

        /// <summary>
        /// The task's Progress is an absolute value. The slider animates from the stored value to
        /// it, and the stored value is then replaced. The fill is hidden while progress is zero.
        /// </summary>
        private void TaskProgressOnProgressMade(TaskProgress sender)
        {
            QuestProgressSlider.fillRect.gameObject.SetActive(sender.Progress != 0);
            UpdateSliderProgress(sender.Progress);
            _currentProgress = sender.Progress;
            if (sender.IsCompleted())
            {
                _log.Warning(sender.Task.Description + " - TASK COMPLETE");
            }
        }

        public void SetImage(string slotName)
        {
            // Loads every sprite under the Resources folder "SlotIcons" and takes the first with a
            // matching name. With no match, the sprite becomes null.
            QuestImage.sprite =
                Resources.LoadAll<Sprite>("SlotIcons").ToList().Find(sprite => sprite.name == slotName);
        }

        public void SetQuestReward(QuestRewardType type, long amount)
        {
            switch (type)
            {
                case QuestRewardType.Coin:
                    RewardImage.sprite = CoinSprite;
                    break;
                case QuestRewardType.Xp:
                    RewardImage.sprite = XPSprite;
                    break;
                case QuestRewardType.StatusPoint:
                    RewardImage.sprite = StatusPointSprite;
                    break;
                case QuestRewardType.ExtraSpin:
                    RewardImage.sprite = ExtraSpinSprite;
                    break;
            }

            QuestRewardAmountText.text = amount.MinifyLong();
        }

        public void SetQuestText(string questText)
        {
            QuestText.text = questText;
        }

        public void SetMaxProgress(int maxProgress)
        {
            _currentProgress = 0;
            _maxProgress = maxProgress;
            QuestProgressCount.text = $"0 / {_maxProgress}";
            // The multiplier maps progress to the slider's 0 to 1 range. For example, a target of
            // 50 gives 0.02, so a progress of 10 sets the slider to 0.2.
            _multiplier = 1f / maxProgress;
        }

        /// <summary>
        /// Both tweens start from _currentProgress, so callers must update it only after calling
        /// this. The count text is capped at the target, but the slider value is not capped here.
        /// For example, with a target of 50, current 40 and new 60, the text runs 40 to 50 while
        /// the slider goal is 1.2.
        /// </summary>
        private void UpdateSliderProgress(long progress)
        {
            LeanTween.value(QuestProgressSlider.gameObject, f =>
            {
                QuestProgressCount.text = ((int) f).ToString("N0") + " / " + _maxProgress.ToString("N0");
            }, _currentProgress, Mathf.Min(progress, _maxProgress), 0.5f);
            LeanTween.value(QuestProgressSlider.gameObject, f =>
            {
                QuestProgressSlider.value = f;
            }, _currentProgress * _multiplier, progress * _multiplier, 0.5f);
        }

        public void IncreaseProgress(long increaseAmount = 1)
        {
            // The fill is hidden when the increase is zero, whatever the running total is.
            QuestProgressSlider.fillRect.gameObject.SetActive(increaseAmount != 0);
            UpdateSliderProgress(_currentProgress + increaseAmount);
            _currentProgress += increaseAmount;
        }

        public void OnClaimButtonClick()
        {
            if (ClaimClicked != null)
            {
                ClaimClicked(_index);
            }

            ClaimButton.interactable = false;
            // Listens for the next claim result from the controller. No check is made that the
            // result belongs to this quest.
            _gameController.QuestController.QuestRewardClaimed += QuestControllerOnQuestRewardClaimed;
        }

        private void QuestControllerOnQuestRewardClaimed(bool isSuccess, bool isUnclaimed)
        {
            // The handler removes itself first, so each click reacts to one result only.
            _gameController.QuestController.QuestRewardClaimed -= QuestControllerOnQuestRewardClaimed;
            if (isSuccess)
            {
                _quest.IsClaimed = true;
                AudioController.Instance.PlayAudioClip(AudioClipType.Effect, ClaimAudioClip);
                PlayCompletedImageAnimation();
            }
            // After a failure the button is enabled again so the claim can be retried. After a
            // success it stays disabled.
            ClaimButton.interactable = !isSuccess;
        }

        public void PlayCompletedImageAnimation()
        {
            CompletedImageBg.gameObject.SetActive(true);
            CompletedImageOk.gameObject.SetActive(true);
            RewardItem.SetActive(false);
            ClaimButton.gameObject.SetActive(false);
            // The tick starts at twice its size and fully transparent. Over 0.5 seconds it shrinks
            // to normal size while it fades in over 0.3 seconds. When the shrink ends, the
            // particles play and the row settles into the same claimed look that CreateQuest uses.
            CompletedImageOk.transform.localScale = 2 * Vector3.one;
            CompletedImageOk.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            LeanTween.scale(CompletedImageOk.gameObject, Vector3.one, 0.5f).setOnComplete(() =>
            {
                CompletedExplosionParticles.gameObject.SetActive(true);
                CompletedExplosionParticles.Play();
                RewardItem.gameObject.SetActive(false);
                QuestRewardAmountText.gameObject.SetActive(false);
                RewardImage.gameObject.SetActive(false);
                ClaimButton.gameObject.SetActive(false);
                QuestCompletedImage.gameObject.SetActive(true);
            });
            LeanTween.value(CompletedImageOk.gameObject, alpha =>
            {
                // The tween runs from 0 to 255 and is divided back to 0 to 1. For example, 127.5
                // gives an alpha of 0.5.
                CompletedImageOk.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha/255f);
            }, 0, 255, 0.3f);
        }
    }
}
