/*
 * Runs the daily quest popup. It fills the popup with quest rows, a bonus row, day markers and
 * reward chests, counts down the time left on the day's chain, and switches between the
 * in-progress page and the completed page. InitializeContent must finish first: it subscribes to
 * QuestController and GameController events and waits for the chain with id "0". Open and Close
 * then depend on that state. A claim click disables every claim button until the controller
 * reports a successful claim; Close unsubscribes the handlers and destroys the rows it created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Controllers;
using static Assets.Scripts.Controllers.Nav;
using Assets.Scripts.Controllers.Quest;
using UnityEngine;
using UnityEngine.UI;
using View.Popups.DailyQuest;

namespace Assets.Scripts.View.Popups.DailyQuest
{
    public class DailyQuestPopup : AsyncPopupView
    {
        private readonly PanLog _log = new PanLog(typeof(DailyQuestPopup).Name, DebugLevels.Log);

        private QuestController _questController;
        public List<QuestDayController> DayList;
        public List<QuestChestController> ChestList;
        public List<Image> QuestCompletedButtonList = new List<Image>(3);

        public GameObject QuestItemPrefab;
        public VerticalLayoutGroup QuestLayoutGroup;
        public VerticalLayoutGroup BonusLayoutGroup;
        public GameObject Map;
        public Text TimerText;
        public Text NextMissionsTimerText;
        public Sprite EmptyButton;
        public Sprite FullButton;
        public GameObject BonusMissionInfo;
        public GameObject QuestInProgressPage;
        public GameObject QuestCompletedPage;

        public Sprite CoinSprite;
        public Sprite XPSprite;
        public Sprite StatusPointSprite;
        public Sprite ExtraSpinSprite;

        public Image RewardImage;
        public Text QuestRewardAmountText;
        public Text DayStreakCount;
        public Text BottomHeaderText;
        public Text DayStreakText;
        
        public QuestItem BonusQuestItem;

        /// <summary>
        /// The chain being shown. It is static, so every instance of the popup shares it. It is set
        /// in InitializeContent and read by the countdown, the claim handlers and the row builders.
        /// </summary>
        private static ChainProgress _currentDailyChain;
        private Dictionary<QuestProgress, QuestItem> _questItems = new Dictionary<QuestProgress, QuestItem>();
        private Text _currentTimerText;
        /// <summary>
        /// Holds the streak that GetCurrentChainProgress returns through its out parameter. It
        /// picks the current day marker, the number of chests shown and the count on the completed
        /// page.
        /// </summary>
        public int DayStreak = 3;
        private bool _isInitialized = false;

        public float _parchmentOpeningTime = 1.2f;

        private Coroutine _dailyQuestTimerCoroutine;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        protected override IEnumerator InitializeContent()
        {
            // The base content is set up first. The handlers below are only subscribed after that
            // finishes.
            yield return CoroutineController.Instance.StartChildCoroutine(base.InitializeContent());

            _questController = _gameController.QuestController;
            _questController.SyncedQuestTimers += QuestControllerOnSyncedQuestTimers;
            _gameController.ApplicationFocusEvent += GameControllerOnApplicationFocusEvent;
            _questController.QuestRewardClaimed += QuestControllerOnQuestRewardClaimed;

            // The controller may not have the chain yet, so it is asked again every 0.2 seconds
            // until it returns one. Each call also overwrites DayStreak.
            _currentDailyChain = _questController.GetCurrentChainProgress("0", out DayStreak);
            while (_currentDailyChain == null)
            {
                yield return new WaitForSeconds(0.2f);
                _currentDailyChain = _questController.GetCurrentChainProgress("0", out DayStreak);
            }

            // The progress page is used unless the chain is both completed and fully claimed.
            if (!_currentDailyChain.IsCompleted() || !_currentDailyChain.AllQuestsClaimed())
            {
                SwitchToQuestProgresses();
            }
            else
            {
                SwitchToQuestsCompleted();
            }

            // Day markers and chests are set after the page is chosen. This happens on both paths.
            SetDays(DayStreak);
            SetChests(_questController.GetQuestChainProgress("0"), DayStreak);
        }

        /// <summary>
        /// Undoes the button lock set by CollectIndexOfQuest or a chest click, but only on success.
        /// After a failure the buttons stay disabled as far as this handler goes. The unclaimed
        /// flag is not read here.
        /// </summary>
        private void QuestControllerOnQuestRewardClaimed(bool success, bool unclaimed)
        {
            if (success)
            {
                _log.Write("DailyQuestPopup.QuestControllerOnQuestRewardClaimed: " + _currentDailyChain.AllQuestsClaimed(false));
                // The short delay lets other handlers of the same event run before the chain's
                // claim state is checked. Once every quest is claimed, the completed page follows
                // two seconds later.
                _gameController.DoAfterGivenTime(0.1f, () =>
                {
                    _log.Write("DailyQuestPopup.QuestControllerOnQuestRewardClaimed after 0.1 seconds: " +
                               _currentDailyChain.AllQuestsClaimed(false));
                    ToggleAllClaimButtons(true);
                    if (_currentDailyChain.AllQuestsClaimed())
                    {
                        GameController.Instance.DoAfterGivenTime(2f, SwitchToQuestsCompleted);
                    }
                });
            }
        }

        /// <summary>
        /// Sets every claim button at once: the bonus row, each row in _questItems, and each chest.
        /// This keeps a second claim from being sent while one is pending.
        /// </summary>
        private void ToggleAllClaimButtons(bool enable)
        {
            if (BonusQuestItem != null)
            {
                BonusQuestItem.ClaimButton.interactable = enable;
            }

            foreach (var questItem in _questItems)
            {
                questItem.Value.ClaimButton.interactable = enable;
            }

            foreach (var questChest in ChestList)
            {
                questChest.ClaimButton.interactable = enable;
            }
        }

        /// <summary>
        /// Only losing focus is handled. The countdown stops and stays stopped until
        /// StartDailyQuestCoroutine runs again, either from a timer sync or from Open.
        /// </summary>
        private void GameControllerOnApplicationFocusEvent(bool hasFocus)
        {
            if (!hasFocus)
            {
                StopDailyQuestCoroutine();
            }
        }

        public void SwitchToQuestProgresses()
        {
            QuestInProgressPage.SetActive(true);
            QuestCompletedPage.SetActive(false);
            BottomHeaderText.gameObject.SetActive(true);
            _currentTimerText = TimerText;

            SetQuestItems(_currentDailyChain.QuestProgresses);
            // The bonus row is built only when the chain has no special quest. Otherwise
            // BonusMissionInfo is shown, and Open fills in its reward.
            ToggleBonusQuest(_currentDailyChain.SpecialQuestProgress == null);
            // Subscribed on every switch to this page. Close removes one subscription.
            _questController.QuestFinished += QuestControllerOnQuestFinished;
        }

        public void SwitchToQuestsCompleted()
        {
            QuestInProgressPage.SetActive(false);
            QuestCompletedPage.SetActive(true);
            BottomHeaderText.gameObject.SetActive(false);
            _currentTimerText = NextMissionsTimerText;
            // DayStreak counts finished days before today, so the number shown is one higher. The
            // singular sentence is used only when DayStreak is 0.
            DayStreakCount.text = (DayStreak + 1).ToString();
            DayStreakText.text = (DayStreak + 1) == 1
                ? "You have completed missions       day in a row!"
                : "You have completed missions       days in a row!";
        }

        /// <summary>
        /// Restarts the countdown so that it reads the synced time left from the controller again.
        /// </summary>
        private void QuestControllerOnSyncedQuestTimers()
        {
            StopDailyQuestCoroutine();
            StartDailyQuestCoroutine();
        }

        /// <summary>
        /// Turns a row's quest index into a claim request. It finds where the current chain sits in
        /// the user's chain list with Id 0 and passes that position with the index. It then locks
        /// all claim buttons until QuestControllerOnQuestRewardClaimed reports success.
        /// </summary>
        public void CollectIndexOfQuest(int index)
        {
            _log.Error("CollectIndexOfQuest");
            _gameController.QuestController.GetIndexOfChainAndQuest(
                GameController.Instance.ActiveUser.QuestChainProgresses.Find(x => x.Id == 0).ChainProgresses.IndexOf(_currentDailyChain), index);
            ToggleAllClaimButtons(false);
        }

        /// <summary>
        /// Removes the row of a finished quest. Quests with no row, such as the bonus quest, are
        /// ignored.
        /// </summary>
        private void QuestControllerOnQuestFinished(QuestProgress questProgress)
        {
            if (!_questItems.ContainsKey(questProgress))
            {
                return;
            }

            _questItems[questProgress].ClaimClicked -= CollectIndexOfQuest;
            Destroy(_questItems[questProgress].gameObject);
            _questItems.Remove(questProgress);
        }

        protected override void Open(NavParams navParams)
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
            }

            CloseCallback = navParams.CloseCallback;
            IsSuccess = false;
            StartDailyQuestCoroutine();
            // Collapses the map to 60 wide so that PlayParchmentAnimation can widen it from there
            // once the popup has opened.
            Map.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 200);
            Opened += PlayParchmentAnimation;
            _questController.ChainExpired += OnChainExpired;

            // Shows the first reward of the special quest in the bonus info panel. Any other
            // rewards are not shown.
            if (_currentDailyChain.SpecialQuestProgress != null)
            {
                SetBonusQuestReward(_currentDailyChain.SpecialQuestProgress.Reward.Rewards[0]);
            }
            
            // base.Open runs last, after the countdown is started and the handlers are attached.
            base.Open(navParams);
        }

        /// <summary>
        /// Closes the popup when any chain expires; no check is made against the current chain.
        /// The close stops the countdown, so the day's end is told here too.
        /// </summary>
        private void OnChainExpired(ChainProgress chainProgress)
        {
            TimeEnded();
            ClosePopup();
            IsSuccess = true;
        }

        /// <summary>
        /// Detaches every handler that InitializeContent, SwitchToQuestProgresses and Open
        /// attached. It stops the countdown and clears the completed-quest markers. Each row is
        /// destroyed before the dictionary is cleared, so the popup can be set up again from empty.
        /// </summary>
        protected override void Close()
        {
            base.Close();
            _questController.ChainExpired -= OnChainExpired;
            _questController.QuestFinished -= QuestControllerOnQuestFinished;
            _questController.SyncedQuestTimers -= QuestControllerOnSyncedQuestTimers;
            _gameController.ApplicationFocusEvent -= GameControllerOnApplicationFocusEvent;
            _questController.QuestRewardClaimed -= QuestControllerOnQuestRewardClaimed;
            StopDailyQuestCoroutine();
            foreach (var image in QuestCompletedButtonList)
            {
                image.sprite = EmptyButton;
            }
            foreach (var questProgress in _questItems.Keys)
            {
                _questItems[questProgress].ClaimClicked -= CollectIndexOfQuest;
                Destroy(_questItems[questProgress].gameObject);
            }
            if (BonusQuestItem != null)
            {
                Destroy(BonusQuestItem.gameObject);
            }
            _questItems.Clear();
        }

        public void ToggleBonusQuest(bool show)
        {
            BonusMissionInfo.SetActive(!show);
            CreateBonusItem(show);
        }

        /// <summary>
        /// The bonus row is always built from the last entry of QuestProgresses. Its claim goes
        /// through the same CollectIndexOfQuest path, using that entry's index.
        /// </summary>
        private void CreateBonusItem(bool show)
        {
            if (!show)
            {
                return;
            }

            int specialIndex = _currentDailyChain.QuestProgresses.Count - 1;
            BonusQuestItem = CreateQuestItem(BonusLayoutGroup.transform);
            BonusQuestItem.ClaimClicked += CollectIndexOfQuest;
            BonusQuestItem.CreateQuest(_currentDailyChain.QuestProgresses[specialIndex], specialIndex);
            BonusQuestItem.gameObject.SetActive(true);
        }

        /// <summary>
        /// The prefab is created at the origin, then parented to the layout and reset to local zero
        /// with unit scale. The layout group then decides where it sits.
        /// </summary>
        private QuestItem CreateQuestItem(Transform parentTransform)
        {
            var go = Instantiate(QuestItemPrefab, Vector3.zero, Quaternion.identity);
            var questItem = go.GetComponent<QuestItem>();
            questItem.transform.SetParent(parentTransform);
            questItem.transform.localPosition = Vector3.zero;
            questItem.transform.localScale = Vector3.one;
            return questItem;
        }

        public void SetBonusQuestReward(QuestReward.QuestRewardItem questRewardItem)
        {
            switch (questRewardItem.RewardType)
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

            QuestRewardAmountText.text = questRewardItem.Amount.MinifyLong();
        }

        /// <summary>
        /// Builds at most three rows and skips quests that have no tasks. For example, with five
        /// quests where quest 1 has no tasks, rows are built for quests 0, 2 and 3.
        /// </summary>
        public void SetQuestItems(List<QuestProgress> quests)
        {
            for (var i = 0; i < quests.Count; i++)
            {
                if (quests[i].TaskProgresses.Count == 0)
                {
                    continue;
                }

                
                var questItem = CreateQuestItem(QuestLayoutGroup.transform);
                questItem.ClaimClicked += CollectIndexOfQuest;
                questItem.QuestCompleted += QuestButtonCompleted;
                // The index passed is the position in the full list, not the row count. Skipped
                // quests do not shift it, so claims point at the right quest.
                questItem.CreateQuest(quests[i], i);
                _questItems.Add(quests[i], questItem);
                if (_questItems.Count == 3)
                {
                    break;
                }
            }
        }

        public void PlayParchmentAnimation()
        {
            Opened -= PlayParchmentAnimation;
            // Widens the map from 60 to 920 over _parchmentOpeningTime, keeping its height at 200.
            // The handler removes itself first, so the animation runs once per Open.
            LeanTween.value(Map.gameObject, f => { Map.GetComponent<RectTransform>().sizeDelta = new Vector2(f, 200); }, 60, 920,
                _parchmentOpeningTime).setEase(LeanTweenType.easeInOutCubic);
        }

        /// <summary>
        /// Swaps the visible page and points _currentTimerText at that page's timer. A running
        /// countdown writes to the new text from its next frame.
        /// </summary>
        public void ChangePage()
        {
            if (!QuestCompletedPage.activeInHierarchy)
            {
                QuestCompletedPage.SetActive(true);
                QuestInProgressPage.SetActive(false);
                _currentTimerText = NextMissionsTimerText;
                return;
            }

            QuestCompletedPage.SetActive(false);
            QuestInProgressPage.SetActive(true);
            _currentTimerText = TimerText;
        }

        public void QuestButtonCompleted(int index)
        {
            // Fills the first marker that is not yet full. The index argument is not used, so the
            // markers fill in order of completion calls.
            QuestCompletedButtonList.Find(image => image.sprite != FullButton).sprite = FullButton;
        }

        /// <summary>
        /// Closes every chest, then opens chest i for the chain entry at i * 2. Entries with an
        /// empty reward are skipped and stay closed.
        /// </summary>
        private void SetChests(QuestChainProgress questChainProgress, int currentDayStreak)
        {
            foreach (var chest in ChestList)
            {
                chest.SetClosed();
            }
            
            // The float division allows chest i while i is at most half the streak. A streak of 3
            // gives 1.5, so chests 0 and 1 are set up for entries 0 and 2. A streak of 0 sets up
            // only chest 0.
            for (var i = 0; i < ChestList.Count && i <= (float) currentDayStreak / 2; i++)
            {
                QuestReward reward = questChainProgress.ChainProgresses[i * 2].Reward;
                if (reward.IsEmpty())
                {
                    continue;
                }
                
                QuestChestController chest = ChestList[i];
                // The closure captures this chest, so each button claims its own entry. It
                // attaches the chest's own callback to QuestRewardClaimed before sending the
                // request.
                chest.SetButton(questChainProgress.ChainProgresses[i*2], () =>
                {
                    _questController.QuestRewardClaimed += chest.ClaimRequestCallback;
                    // The index is recomputed from ChestList as chest index * 2. It matches the
                    // entry this button was set up with.
                    _questController.RequestClaimQuestReward(new[] {questChainProgress.Id, ChestList.IndexOf(chest) * 2}.IndicesToString());
                    _log.Error("DailyQuestPopup Chest Button clicked.");
                    ToggleAllClaimButtons(false);
                });
            }
        }

        /// <summary>
        /// Days before the streak are marked finished, the day at the streak is marked current, and
        /// later days are marked unfinished. For example, a streak of 2 finishes days 0 and 1,
        /// makes day 2 current, and leaves days 3 and up unfinished.
        /// </summary>
        private void SetDays(int currentDayStreak)
        {
            DayList[currentDayStreak].SetCurrent();

            for (var index = 0; index < currentDayStreak; index++)
            {
                DayList[index].SetFinished();
            }

            for (var index = currentDayStreak + 1; index < DayList.Count; index++)
            {
                DayList[index].SetUnfinished();
            }
        }

        /// <summary>
        /// Does nothing if a countdown is already running, so repeated calls from Open and syncs
        /// never run two at once.
        /// </summary>
        private void StartDailyQuestCoroutine()
        {
            if (_dailyQuestTimerCoroutine != null)
            {
                return;
            }

            _dailyQuestTimerCoroutine = CoroutineController.Instance.StartChildCoroutine(DailyQuestCountdown());
        }

        /// <summary>
        /// Clears the handle after stopping, so StartDailyQuestCoroutine can start a fresh
        /// countdown later.
        /// </summary>
        private void StopDailyQuestCoroutine()
        {
            if (_dailyQuestTimerCoroutine == null)
            {
                return;
            }

            CoroutineController.Instance.StopChildCoroutine(_dailyQuestTimerCoroutine);
            _dailyQuestTimerCoroutine = null;
        }

        private IEnumerator DailyQuestCountdown()
        {
            // The time left is read once. After that it is only reduced locally each frame, until
            // a sync restarts the coroutine.
            var timeDif = _gameController.QuestController.GetTimeLeft(_currentDailyChain);

            // If no time is left at the start, the coroutine ends without calling TimeEnded.
            if (timeDif.TotalSeconds <= 0)
            {
                yield break;
            }
            
            
            while (timeDif.TotalSeconds > 0)
            {
                // Hours come from the floored total, so they can go past 24. For example, 26
                // hours, 5 minutes and 9 seconds shows as "26:05:09".
                _currentTimerText.text = $"{Math.Floor(timeDif.TotalHours):00}:{timeDif.Minutes:00}:{timeDif.Seconds:00}";

                yield return new WaitForEndOfFrame();

                timeDif = timeDif.Subtract(TimeSpan.FromSeconds(Time.deltaTime));
            }

            TimeEnded();
        }

        /// <summary>
        /// Queues the rewarded-quest popup only when the active user still has unclaimed quest
        /// rewards.
        /// </summary>
        private void TimeEnded()
        {
            if (_gameController.ActiveUser.UnclaimedQuestRewards.Count > 0)
            {
                Popup.Register(ContentType.RewardedQuest);
            }
        }
    }
}
