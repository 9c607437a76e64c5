/*
 * Drives a quest notification badge from quest events. The pending-reward count and a visible flag
 * are static, so every badge shows the same state. Initialize attaches the static counting lambdas
 * only once, then adds per-instance handlers that only redraw. Because the counting lambdas were
 * subscribed earlier, they update the count before a badge's redraw reads it. Opening the daily
 * quest popup clears the flag, and receive and access times kept in PlayerPrefs decide whether
 * chain initialization raises it again.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Controllers;
using Assets.Scripts.View.Popups.DailyQuest;
using UnityEngine;
using UnityEngine.UI;

public class NotificationBadgeItem : MonoBehaviour {
  [SerializeField] private Text _questNotificationBadgeText;

  /// <summary>
  /// Can drop below zero when claims outnumber counted completions; NotificationBadgeUpdate resets
  /// it to zero after drawing.
  /// </summary>
  private static int _count;
  private static bool _visible;
  private static bool _initialized;
  private static readonly PanLog _log = new PanLog(typeof(NotificationBadgeItem).Name, DebugLevels.Log);
  private DailyQuestPopup _dailyQuestPopup;

  private GameController _gameController {
    get { return GameController.Instance; }
  }

  public void Initialize() {
    if (!_initialized) {
      _initialized = true;
      RegisterStaticEventHandlers();
    }

    // Redraws at once, so a badge created after events have already fired shows the current state.
    NotificationBadgeUpdate();

    // Instance handlers only refresh the display; they are subscribed per call, so calling
    // Initialize twice doubles them, and removed when the badge is destroyed.
    _gameController.QuestController.ChainFinished += QuestControllerOnChainFinished;
    _gameController.QuestController.QuestFinished += QuestControllerOnQuestFinished;
    _gameController.QuestController.ChainRefreshed += QuestControllerOnChainRefreshed;
    _gameController.QuestController.NewQuestReceived += QuestControllerOnNewQuestReceived;
    _gameController.QuestController.QuestRewardClaimed += QuestControllerOnQuestRewardClaimed;
    _gameController.QuestController.ChainInitialized += QuestControllerOnChain;

    _dailyQuestPopup = _gameController.PopupManager.Definitions[Assets.Dranolio.PanNavigation.Models.ContentType.DailyQuest] as DailyQuestPopup;
    if (_dailyQuestPopup != null) {
      _dailyQuestPopup.Opened += DailyQuestPopupOnOpened;
    } else {
      _log.Error("Daily Quest Popup does not exist within PopupManager.Definitions dictionary.");
    }
  }

  private static void RegisterStaticEventHandlers() {
    GameController.Instance.QuestController.ChainFinished += (chainProgress) => {
      // Counted only when the chain has a reward; the instance handler skips its redraw in the
      // same case.
      if (!chainProgress.Reward.IsEmpty()) ++_count;
    };

    GameController.Instance.QuestController.QuestFinished += (questProgress) => {
      ++_count;
    };

    GameController.Instance.QuestController.ChainRefreshed += () => {
      // A refresh starts a new batch: nothing is pending yet, but with the flag set the badge
      // shows "!".
      _count    = 0;
      _visible  = true;
    };

    // Only the quest chain with id 0 marks a new batch; a non-numeric id or any other id leaves the
    // count alone.
    GameController.Instance.QuestController.NewQuestReceived += (questChainId) => {
      int chainId;
      if (!int.TryParse(questChainId, out chainId) || chainId != 0)
        return;

      _count = 0;
      _visible = true;
      PlayerPrefs.SetString("LastDailyQuestReceived", DateTime.Now.ToString());
    };

    GameController.Instance.QuestController.QuestRewardClaimed += (success, unclaimed) => {
      if (!unclaimed) --_count;
    };

    GameController.Instance.QuestController.ChainInitialized += (chainProgress) => {
      // calculate count of unclaimed (completed or unclaimed after refresh) quest progresses
      int questProgressCount = chainProgress.QuestProgresses.FindAll((progress) => progress.IsCompleted() && !progress.IsClaimed).Count;
      // is completed and unclaimed reward
      int rewardCount = !chainProgress.Reward.IsEmpty() && !chainProgress.IsClaimed && chainProgress.IsCompleted() ? 1 : 0;

      // Example: five quests, three completed of which one is claimed, plus a completed chain with
      // an unclaimed non-empty reward give 2 + 1 = 3. This replaces the running count rather than
      // adding to it.
      _count = questProgressCount + rewardCount;

      // show badge for the first time after the quests are refreshed
      DateTime lastDailyQuestAccess;
      // A missing or unparsable access time becomes MinValue and a missing receive time becomes
      // MaxValue, so either gap makes the comparison below true and shows the badge.
      if (!DateTime.TryParse(PlayerPrefs.GetString("DailyQuestLastAccess", string.Empty), out lastDailyQuestAccess))
        lastDailyQuestAccess = DateTime.MinValue;
      DateTime lastDailyQuestReceive;
      if (!DateTime.TryParse(PlayerPrefs.GetString("LastDailyQuestReceived", string.Empty), out lastDailyQuestReceive))
        lastDailyQuestReceive = DateTime.MaxValue;
      
      if (lastDailyQuestReceive > lastDailyQuestAccess) _visible = true;
    };
  }

  private void Awake() {
    Initialize();
  }

  private void OnEnable() {
    NotificationBadgeUpdate();
  }

  private void OnDestroy() {
    _gameController.QuestController.ChainFinished -= QuestControllerOnChainFinished;
    _gameController.QuestController.QuestFinished -= QuestControllerOnQuestFinished;
    _gameController.QuestController.ChainRefreshed -= QuestControllerOnChainRefreshed;
    _gameController.QuestController.NewQuestReceived -= QuestControllerOnNewQuestReceived;
    _gameController.QuestController.QuestRewardClaimed -= QuestControllerOnQuestRewardClaimed;
    _gameController.QuestController.ChainInitialized -= QuestControllerOnChain;
    if (_dailyQuestPopup != null) _dailyQuestPopup.Opened -= DailyQuestPopupOnOpened;
  }

  private void QuestControllerOnNewQuestReceived(string questChainId) {}

  private void DailyQuestPopupOnOpened() {
    // Only clears the flag; the badge stays active while rewards are pending, and the stored
    // access time feeds the ChainInitialized comparison.
    _visible = false;
    if(_count == 0)
      gameObject.SetActive(false);
    PlayerPrefs.SetString("DailyQuestLastAccess", DateTime.Now.ToString());
  }

  private void QuestControllerOnChainRefreshed() {
    NotificationBadgeUpdate();
  }

  private void QuestControllerOnChainFinished(ChainProgress chainProgress) {
    if (chainProgress.Reward.IsEmpty()) return;
    NotificationBadgeUpdate();
  }

  private void QuestControllerOnChain(ChainProgress chainProgress) {
    NotificationBadgeUpdate();
  }

  private void QuestControllerOnQuestFinished(QuestProgress questProgress) {
    NotificationBadgeUpdate();
  }

  private void QuestControllerOnQuestRewardClaimed(bool success, bool unclaimed) {
    if (unclaimed) return;
    NotificationBadgeUpdate();
  }

  private void NotificationBadgeUpdate() {
    // Text is set before the clamp, so a zero or negative count shows "!". Example: count 0 with
    // _visible true gives an active badge reading "!", while count 0 with _visible false hides it.
    _questNotificationBadgeText.text = _count > 0 ? _count.ToString() : "!";
    if (_count < 0) _count = 0;
    gameObject.SetActive(_count > 0 || _visible);
  }
}
