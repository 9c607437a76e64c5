/*
 * Shows a sliding banner for daily quest progress, one queued task at a time, and repositions it
 * when the lobby, a slot machine or the double game opens. Quest progress events go through
 * AddToQueue, which uses a stored per-task threshold to decide whether the step is worth showing,
 * then queues one snapshot per task. RunNotifications drains the queue only while the window
 * semaphore flag is down. Each entry runs Open, the up tween, StartClosing and then the down
 * tween, which clears _notificationIsUp and lets the loop take the next entry. Display and gap
 * times shrink as the queue grows.
 */
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using static Assets.Scripts.SlotExtraUtils;
using Assets.SlotPerfectKit.Scripts;
using BE;
using CodeStage.AntiCheat.ObscuredTypes;
using SlotExtraLibrary.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestProgressNotification : MonoBehaviour
{
    /// <summary>
    /// Snapshot of a task's progress taken when it is queued, so the banner shows the values from
    /// queue time rather than live ones.
    /// </summary>
    private struct NotificationData
    {
        public long Done;

        public int Target;

        public string Desc;

        public NotificationData(TaskProgress taskProgress)
        {
            Done = taskProgress.Progress;
            Target = taskProgress.Task.TargetValue;
            Desc = taskProgress.Task.Description;
        }
    }

    /// <summary>
    /// One slot per NotificationParents value; the Parent must carry a component implementing
    /// INotificationParent.
    /// </summary>
    [Serializable]
    public struct NotificationParentage
    {
        public RectTransform Parent;
    }

    public enum NotificationParents
    {
        Lobby,
        Game,
        SideGame
    }

    public AudioClip QuestProgressAudio;

    public AudioClip QuestCompletedAudio;

    public GameObject InProgress;

    public Text ProgressDesc;

    public Text ProgressCount;

    public Slider ProgressSlider;

    /// <summary>
    /// Indexed by casting NotificationParents to int, so the inspector order must be Lobby, Game,
    /// SideGame.
    /// </summary>
    [SerializeField]
    private NotificationParentage[] _notificationParents;

    public GameObject Completed;

    public Text CompletedDesc;

    public Sprite CoinSprite;

    public Sprite XPSprite;

    public Sprite StatusPointSprite;

    public Sprite ExtraSpinSprite;

    public Image RewardImage;

    public Text QuestRewardAmountText;

    public GameObject Notch;

    private QuestController _questController;

    private Coroutine _notificationTrackerCoroutine;

    /// <summary>
    /// True from Open until the down tween completes; RunNotifications polls it to know when the
    /// banner is free.
    /// </summary>
    private bool _notificationIsUp;

    private LTDescr _notificationUpTween;

    private LTDescr _notificationDownTween;

    private Coroutine _notificationDownCoroutine;

    private RectTransform _thisTransform;

    private const float MaxNotificationUpTimeInSeconds = 2f;

    private const float MinNotificationUpTimeInSeconds = 1.2f;

    private const float MaxNotificationIntervalInSeconds = 0.2f;

    private const float MinNotificationIntervalInSeconds = 0.1f;

    private const float TWEEN_DURATION = 0.5f;

    private const int WindowSemaphoreFlag = (int)Assets.Scripts.WindowSemaphoreFlags.NotEngagedWithAnyAction;

    /// <summary>
    /// Order in which tasks are shown. Each task appears here at most once, because AddToQueue only
    /// enqueues tasks that have no entry in _notificationData.
    /// </summary>
    private Queue<TaskProgress> _taskProgresses = new Queue<TaskProgress>();

    /// <summary>
    /// Latest snapshot per queued task; CheckNotification removes the entry when it dequeues the
    /// task.
    /// </summary>
    private Dictionary<TaskProgress, NotificationData> _notificationData = new Dictionary<TaskProgress, NotificationData>();

    /// <summary>
    /// World positions supplied by the current parent. They stay Vector3.zero until MoveUnderParent
    /// first runs.
    /// </summary>
    private Vector3 _upTarget;

    private Vector3 _downTarget;

    private GameController _gameController => GameController.Instance;

    private void MoveUnderParent(NotificationParents parent)
    {
        // Throws if the inspector array is shorter than the enum.
        NotificationParentage notificationParentage = _notificationParents[(int)parent];
        INotificationParent notificationParent = notificationParentage.Parent.GetComponent<INotificationParent>();
        if (notificationParent == null)
        {
            throw new Exception("Notification parent does not have a component with INotificationParent interface: " + notificationParentage.Parent.name);
        }
        // worldPositionStays is true, so the banner keeps its world position until it is snapped
        // to a target just below.
        _thisTransform.SetParent(notificationParent.GetParentTransform(), true);
        _upTarget = notificationParent.GetUpGlobalPosition();
        _downTarget = notificationParent.GetDownGlobalPosition();
        // Any pending close or slide from the old parent is dropped, because its targets belong to
        // the previous layout.
        if (_notificationDownCoroutine != null)
        {
            CoroutineController.Instance.StopCoroutine(_notificationDownCoroutine);
            _notificationDownCoroutine = null;
        }
        if (_notificationDownTween != null)
        {
            LeanTween.cancel(_notificationDownTween.id);
        }
        if (_notificationUpTween != null)
        {
            LeanTween.cancel(_notificationUpTween.id);
        }
        _notificationDownTween = null;
        _notificationUpTween = null;
        // A banner that was up is snapped to the new up position and closed with no delay, so its
        // down tween runs against the new down target.
        if (_notificationIsUp)
        {
            _thisTransform.position = _upTarget;
            _notificationDownCoroutine = CoroutineController.Instance.StartCoroutine(StartClosing(0f));
        }
        else
        {
            _thisTransform.position = _downTarget;
        }
        _thisTransform.localScale = Vector3.one;
        Notch.SetActive(notificationParent.HasNotch());
        Notch.transform.position = _thisTransform.position + notificationParent.GetNotchOffset();
    }

    /// <summary>
    /// _questController is assigned after the subscription, which works because AddToQueue only
    /// runs when a later progress event fires.
    /// </summary>
    protected void Awake()
    {
        _gameController.QuestController.TaskProgressMade += AddToQueue;
        _questController = _gameController.QuestController;
        _gameController.WindowFlowController.RegisterToSemaphoreUp(WindowSemaphoreFlag, OnSemaphoreUp);
        _gameController.WindowFlowController.RegisterToSemaphoreDown(WindowSemaphoreFlag, OnSemaphoreDown);
        _thisTransform = GetComponent<RectTransform>();
        LobbyController.LobbyOpened += delegate
        {
            MoveUnderParent(NotificationParents.Lobby);
        };
        _gameController.NewSlotMachineStarted += delegate
        {
            MoveUnderParent(NotificationParents.Game);
        };
        UIDoubleGame.DoubleGameOpen += delegate
        {
            MoveUnderParent(NotificationParents.SideGame);
        };
        UIDoubleGame.DoubleGameClose += delegate
        {
            MoveUnderParent(NotificationParents.Game);
        };
    }

    /// <summary>
    /// The window semaphore going up pauses the queue: the tracker stops, but queued entries are
    /// kept, and a banner already moving finishes its tweens.
    /// </summary>
    private void OnSemaphoreUp()
    {
        if (_notificationTrackerCoroutine != null)
        {
            CoroutineController.Instance.StopCoroutine(_notificationTrackerCoroutine);
            _notificationTrackerCoroutine = null;
        }
    }

    private void OnSemaphoreDown()
    {
        if (_notificationTrackerCoroutine == null)
        {
            _notificationTrackerCoroutine = CoroutineController.Instance.StartCoroutine(RunNotifications());
        }
    }

    private IEnumerator RunNotifications()
    {
        // Lets the rest of the frame run before the first banner opens.
        yield return new WaitForEndOfFrame();
        while (CheckNotification(out NotificationData notification))
        {
            Open(notification);
            // Waits until the down tween's completion callback clears the flag.
            while (_notificationIsUp)
            {
                yield return null;
            }
            yield return new WaitForSeconds(GetNotificationIntervalTime());
        }
        // Clearing the handle lets AddToQueue or OnSemaphoreDown start a new run when more entries
        // arrive.
        _notificationTrackerCoroutine = null;
    }

    private void AddToQueue(TaskProgress taskProgress)
    {
        string taskHandle = _questController.GetTaskHandle(taskProgress);
        float progressPercentageInDecimal = taskProgress.GetProgressPercentageInDecimal();
        bool shouldShow = false;
        // -1 means nothing is stored for this task, so its first reported progress always shows.
        float shownThreshold = ObscuredPrefs.GetFloat(taskHandle, -1f);
        // Example: stored 0.5 and progress 0.6 shows the step and stores the task's next
        // threshold. A stored value of 1 or more, once reached, shows the step and deletes the
        // key, so the next report for that task again counts as first.
        if (shownThreshold < 0f || progressPercentageInDecimal >= shownThreshold)
        {
            shouldShow = true;
            if (shownThreshold < 1f)
            {
                ObscuredPrefs.SetFloat(taskHandle, taskProgress.GetNextDecimalToShowProgress());
            }
            else
            {
                ObscuredPrefs.DeleteKey(taskHandle);
            }
        }
        // A task with no handle is shown on every report.
        if (taskHandle == null || shouldShow)
        {
            // A task already waiting keeps its place in the queue; only its snapshot is refreshed.
            if (_notificationData.ContainsKey(taskProgress))
            {
                _notificationData[taskProgress] = new NotificationData(taskProgress);
            }
            else
            {
                NotificationData notificationData = new NotificationData(taskProgress);
                _taskProgresses.Enqueue(taskProgress);
                _notificationData.Add(taskProgress, notificationData);
            }
            // Starts draining at once only when the semaphore flag is down. Otherwise
            // OnSemaphoreDown starts the run later.
            if (_notificationTrackerCoroutine == null && _gameController.WindowFlowController.IsSemaphoreDown(WindowSemaphoreFlag))
            {
                _notificationTrackerCoroutine = CoroutineController.Instance.StartCoroutine(RunNotifications());
            }
        }
    }

    /// <summary>
    /// Returns false on an empty queue, with a default snapshot.
    /// </summary>
    private bool CheckNotification(out NotificationData notification)
    {
        if (_taskProgresses.Count > 0)
        {
            TaskProgress key = _taskProgresses.Dequeue();
            notification = _notificationData[key];
            _notificationData.Remove(key);
            return true;
        }
        notification = default(NotificationData);
        return false;
    }

    /// <summary>
    /// Counts only entries still waiting after the current one. 0 waiting gives 2 s, 2 waiting
    /// gives 2 + (1.2 − 2) × 0.4 = 1.68 s, and 5 or more give 1.2 s.
    /// </summary>
    private float GetNotificationUpTime()
    {
        int count = _taskProgresses.Count;
        return Mathf.Lerp(MaxNotificationUpTimeInSeconds, MinNotificationUpTimeInSeconds, Mathf.Clamp01(count / 5f));
    }

    /// <summary>
    /// Same scaling for the gap between banners: 0 waiting gives 0.2 s, 2 waiting give 0.16 s, and
    /// 5 or more give 0.1 s.
    /// </summary>
    private float GetNotificationIntervalTime()
    {
        int count = _taskProgresses.Count;
        return Mathf.Lerp(MaxNotificationIntervalInSeconds, MinNotificationIntervalInSeconds, Mathf.Clamp01(count / 5f));
    }

    private void Open(NotificationData notification)
    {
        // Progress at or past the target switches to the completed layout.
        bool isCompleted = notification.Done >= notification.Target;
        InProgress.SetActive(!isCompleted);
        Completed.SetActive(isCompleted);
        if (!isCompleted)
        {
            ProgressDesc.text = notification.Desc;
            // Example: Done 1500 and Target 3000 show "1,500 / 3,000" (separators follow the
            // current culture) and set the slider to 0.5.
            ProgressCount.text = $"{notification.Done:N0} / {notification.Target:N0}";
            ProgressSlider.value = Mathf.Clamp01((float)notification.Done / notification.Target);
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, QuestProgressAudio);
        }
        else
        {
            CompletedDesc.text = notification.Desc;
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, QuestCompletedAudio);
        }
        _notificationIsUp = true;
        // When this tween completes it schedules StartClosing with the queue-dependent up time.
        _notificationUpTween = CreateUpTween(TWEEN_DURATION);
    }

    /// <summary>
    /// A click closes the banner as soon as it can. During the slide-up it cancels the tween
    /// without its callback and closes at once. While the close is still waiting for its delay, it
    /// restarts the close with no delay. Once the down tween is running, it does nothing.
    /// </summary>
    public void OnNotificationClick()
    {
        if (_notificationUpTween != null)
        {
            LeanTween.cancel(_notificationUpTween.id, callOnComplete: false);
            _notificationUpTween = null;
            _notificationDownCoroutine = CoroutineController.Instance.StartCoroutine(StartClosing(0f));
        }
        else if (_notificationDownCoroutine == null)
        {
            _notificationDownCoroutine = CoroutineController.Instance.StartChildCoroutine(StartClosing(0f));
        }
        else if (_notificationDownTween == null)
        {
            CoroutineController.Instance.StopCoroutine(_notificationDownCoroutine);
            _notificationDownCoroutine = CoroutineController.Instance.StartCoroutine(StartClosing(0f));
        }
    }

    private LTDescr CreateUpTween(float duration)
    {
        // easeOutBack overshoots slightly before settling at the up position.
        return LeanTween.move(gameObject, _upTarget, duration).setEase(LeanTweenType.easeOutBack).setOnComplete(delegate
     {
         _notificationUpTween = null;
         _notificationDownCoroutine = CoroutineController.Instance.StartCoroutine(StartClosing(GetNotificationUpTime()));
     });
    }

    private LTDescr CreateDownTween(float duration)
    {
        // The completion callback is the only place that clears _notificationIsUp, which releases
        // RunNotifications.
        return LeanTween.move(gameObject, _downTarget, duration).setEase(LeanTweenType.easeInBack).setOnComplete(delegate
     {
         _notificationIsUp = false;
         _notificationDownCoroutine = null;
         _notificationDownTween = null;
     });
    }

    /// <summary>
    /// The wait is one second shorter than upTime, so an up time of 2 s starts the slide-down after
    /// 1 s. An upTime of 0 gives a negative wait, which WaitForSeconds treats as already elapsed.
    /// </summary>
    private IEnumerator StartClosing(float upTime)
    {
        yield return new WaitForSeconds(upTime - 1f);
        // The null check stops a second down tween when a click and the timed close both reach
        // this point.
        if (_notificationDownTween == null)
        {
            _notificationDownTween = CreateDownTween(TWEEN_DURATION);
        }
    }

    /// <summary>
    /// Picks the icon by reward type and formats the amount with group separators. An unlisted type
    /// leaves the previous sprite in place.
    /// </summary>
    private void SetBonusQuestReward(QuestReward.QuestRewardItem reward)
    {
        switch (reward.RewardType)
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
        QuestRewardAmountText.text = reward.Amount.ToString("N0");
    }
}
