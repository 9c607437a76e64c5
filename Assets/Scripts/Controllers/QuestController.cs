/*
 * Keeps the user's quest chains on the client: it turns server DTOs into progress objects,
 * registers them, counts down their expiry times, routes task progress through per-task-type
 * handlers and sends HTTP requests to claim rewards and to refresh chains or special quests.
 * RegisterQuestChain puts a chain into _activeQuestChains, starts timers for the chain, its
 * current ring and that ring's unfinished quests, and records each task's position in
 * _taskTrackingInfo. Completion moves upward through OnTaskProgressMade, FinishTask, FinishQuest,
 * FinishChainRing and FinishQuestChain, with an event raised at each level. Timers shrink every
 * frame through a coroutine, and by the wall-clock gap after the app regains focus. When a timer
 * runs out, the object and its children are dropped, and an expired ring triggers a chain refresh.
 * Both claim requests share one waiting flag, so at most one claim is in flight at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanQuestSystem;
using Assets.Dranolio.PanQuestSystem.Tasks;
using Assets.Dranolio.PanQuestSystem.Tasks.Handlers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;
using JetBrains.Annotations;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    [UsedImplicitly]
    public class QuestController
    {
        #region Enums
        /// <summary>
        /// Cast to int, a value is the chain Id: DailyQuestChain gives the key "0" in
        /// _activeQuestChains and Id 0 in the user's chain list.
        /// </summary>
        public enum QuestChainTypes
        {
            DailyQuestChain = 0
        }
        #endregion

        #region Structs
        /// <summary>
        /// Where a tracked task sits: the chain Id key, the ring's index in ChainProgresses and the
        /// quest's index in that ring's QuestProgresses. FinishTask uses these to walk back up to
        /// the quest.
        /// </summary>
        private struct TaskInfo
        {
            public string QuestChainId;
            public int ChainRingIndex;
            public int QuestIndex;
            /// <summary>
            /// MD5 string from CreateTaskChecksum. It is returned by GetTaskHandle and is deleted
            /// as an ObscuredPrefs key when the task is finished or untracked.
            /// </summary>
            public string Checksum;
        }
        #endregion

        #region Private variables
        /// <summary>
        /// Set before a claim request is sent and cleared at the end of ClaimRewardCallback. While
        /// it is set, both claim methods return true without sending.
        /// </summary>
        private bool _isWaitingForRequest;
        private bool _isInitialized;
        /// <summary>
        /// Stays DateTime.MinValue until the first loss of focus, so a focus gain before any pause
        /// changes no timers.
        /// </summary>
        private DateTime _lastPauseTime;
        private readonly User _user;
        private readonly GameController _gameController;
        /// <summary>
        /// One handler per TaskType, built once. A task whose type is missing here is still
        /// tracked, but no handler is told about it.
        /// </summary>
        private readonly Dictionary<TaskType, BaseTaskHandler> _taskHandlers;
        /// <summary>
        /// Keyed by the chain Id written as a decimal string.
        /// </summary>
        private readonly Dictionary<string, QuestChainProgress> _activeQuestChains;
        private readonly PanLog _log;
        private readonly DescriptionGenerator _descriptionGenerator;
        private Coroutine _timerCoroutine;
        /// <summary>
        /// Keyed by the TaskProgress instance itself, so lookups need the same object that was
        /// tracked.
        /// </summary>
        private readonly Dictionary<TaskProgress, TaskInfo> _taskTrackingInfo;
        /// <summary>
        /// Remaining time per QuestChainProgress, ChainProgress or QuestProgress object. Keys of
        /// any other type are only logged when they expire.
        /// </summary>
        private readonly Dictionary<object, TimeSpan> _questTimers;
        #endregion

        #region Events
        public event Action QuestsInitialized;
        public event Action<ChainProgress> ChainInitialized;
        public event Action<string> NewQuestReceived;

        public event Action<TaskProgress> TaskProgressMade;
        public event Action<TaskProgress> TaskFinished;
        public event Action<QuestProgress> QuestFinished;
        public event Action<ChainProgress> ChainFinished;
        public event Action<QuestChainProgress> QuestChainFinished;

        public event Action<QuestProgress> QuestExpired;
        public event Action<ChainProgress> ChainExpired;
        public event Action<QuestChainProgress> QuestChainExpired;
        public event Action ChainRefreshed;
        /// <summary>
        /// The first flag is success. The second is true when the request went to the
        /// unclaimed-reward endpoint.
        /// </summary>
        public event Action<bool, bool> QuestRewardClaimed;
        /// <summary>
        /// Besides outside listeners, AddSpecialQuestToChainRing attaches a one-shot handler here
        /// to receive special quest content.
        /// </summary>
        public event Action<QuestProgressDTO> QuestProgressRefreshed;

        public event Action SyncedQuestTimers;

        public static event Action<int> QuestRewardUnclaimed;
        #endregion

        #region Public getters
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }
        #endregion

        /// <summary>
        /// Expects GameController.Instance to exist already, because it is read for the handlers
        /// and for the focus subscription.
        /// </summary>
        public QuestController(User user)
        {
            _user = user;
            _gameController = GameController.Instance;
            // Must come after _gameController is set, since three handlers are built with it.
            _taskHandlers = GetTaskHandlers();

            _isInitialized = false;

            _activeQuestChains = new Dictionary<string, QuestChainProgress>();
            _taskTrackingInfo = new Dictionary<TaskProgress, TaskInfo>();

            _questTimers = new Dictionary<object, TimeSpan>();
            _log = new PanLog(typeof(QuestController).Name, DebugLevels.Log);
            _descriptionGenerator = new DescriptionGenerator();

            _gameController.ApplicationFocusEvent += GameControllerOnApplicationFocusEvent;
        }


        /// <summary>
        /// Raises ChainInitialized with the current ring of the daily chain (key "0"), whichever
        /// chain was just registered. The argument is null when that chain is not registered.
        /// </summary>
        void UpdateNotificationBadge()
        {
            var questId = ((int)QuestChainTypes.DailyQuestChain).ToString();
            var chain = GetCurrentChainProgress(questId);

            if (ChainInitialized != null)
                ChainInitialized(chain);
        }

        /// <summary>
        /// On focus loss it records the time and stops the per-frame coroutine. On regain it
        /// subtracts the whole wall-clock gap in one step, restarts the coroutine and raises
        /// SyncedQuestTimers. For example, 90 seconds away reduces every timer by 90 seconds at
        /// once and may expire several objects in that call.
        /// </summary>
        private void GameControllerOnApplicationFocusEvent(bool hasFocus)
        {
            if (!hasFocus)
            {
                _lastPauseTime = DateTime.Now;
                if (_timerCoroutine != null)
                {
                    CoroutineController.Instance.StopCoroutine(_timerCoroutine);
                    _timerCoroutine = null;
                }
            }
            else
            {
                if (_lastPauseTime == DateTime.MinValue)
                    return;

                var timePassed = DateTime.Now - _lastPauseTime;
                ReduceQuestTimers(timePassed);

                if (_timerCoroutine == null)
                {
                    _timerCoroutine = CoroutineController.Instance.StartCoroutine(TimeCounter());
                }

                if(SyncedQuestTimers != null)
                    SyncedQuestTimers();
            }
        }

        /// <summary>
        /// Marks the controller ready and starts the per-frame countdown if it is not already
        /// running. Chains are added separately through RegisterQuestChain.
        /// </summary>
        public void InitializeQuestController()
        {
            _isInitialized = true;

            if (QuestsInitialized != null)
                QuestsInitialized();

            if (_timerCoroutine == null)
            {
                _timerCoroutine = CoroutineController.Instance.StartCoroutine(TimeCounter());
            }
        }


        /// <summary>
        /// Returns nothing. It finds the daily chain's position in the user's list, joins it with
        /// the ring and quest indices into an id string, and sends a claim request. Whether the
        /// request was refused as a duplicate is discarded.
        /// </summary>
        public void GetIndexOfChainAndQuest(int chainIndex, int questIndex)
        {
            var indexOfQuestChainProgress = GameController.Instance.ActiveUser.QuestChainProgresses.FindIndex(x => x.Id == (int)QuestChainTypes.DailyQuestChain);
            var idString = SlotExtraUtils.IndicesToString(indexOfQuestChainProgress, chainIndex, questIndex);
            _log.Error("GetIndexOfChainAndQuest","");
            RequestClaimQuestReward(idString);

        }

        /// <summary>
        /// Works in two passes. The first computes new remaining times, gathers expired objects
        /// together with their children, and raises expiry events. The second removes them and
        /// untracks them. The keys are copied to a list first, because the loop writes to
        /// _questTimers and UnregisterQuestChain removes keys inside it. Changing a dictionary
        /// while enumerating its Keys would throw.
        /// </summary>
        void ReduceQuestTimers(TimeSpan elapsed)
        {
            var objects = _questTimers.Keys.ToList();
            var expiredObjects = new List<object>();

            foreach (var obj in objects)
            {
                var remaining = TimeSpan.Zero;
                // An entry can be removed earlier in this same loop by UnregisterQuestChain. Its
                // indexer then throws KeyNotFoundException, and the catch skips that key.
                try
                {
                     remaining = _questTimers[obj].Subtract(elapsed);
                }
                catch (Exception e)
                {
                    _log.Error("Quest Timer doesn't exist!!!!","");
                    continue;
                }

                // Zero or less counts as expired. With 0.5 s left and 0.016 s elapsed, 0.484 s is
                // stored. With 0.01 s left, the object expires.
                if (remaining.TotalMilliseconds > 0)
                {
                    _questTimers[obj] = remaining;
                }
                else
                {
                    expiredObjects.Add(obj);

                    // An expiring chain also queues every ring and every quest, so the second pass
                    // clears their timers and untracks the quests. Queuing the same object twice
                    // only makes Remove find nothing.
                    if (obj is QuestChainProgress)
                    {
                        var questChain = obj as QuestChainProgress;
                        foreach (var chain in questChain.ChainProgresses)
                        {
                            expiredObjects.Add(chain);
                            foreach (var quest in chain.QuestProgresses)
                            {
                                expiredObjects.Add(quest);
                            }
                        }

                        if (QuestChainExpired != null)
                            QuestChainExpired(questChain);
                    }
                    else if (obj is ChainProgress)
                    {
                        // An expiring ring queues its quests and raises ChainExpired, then drops
                        // its whole chain and asks the server for a new one.
                        var chain = obj as ChainProgress;

                        foreach (var quest in chain.QuestProgresses)
                            expiredObjects.Add(quest);

						if(ChainExpired != null)
							ChainExpired(chain);
 
						// chainIndex ends up as the Id of the quest chain, in the user's list, that
						// contains this ring. If none contains it, the value equals the list count.
						int chainIndex = 0;
						bool isFound = false;
						foreach (QuestChainProgress userQuestChain in _gameController.ActiveUser.QuestChainProgresses)
						{
							foreach (ChainProgress ring in userQuestChain.ChainProgresses)
							{
								if (ring == chain)
								{
									isFound = true;
									break;
								}
							}
							if (isFound)
							{
								chainIndex = userQuestChain.Id;
								break;
							}
							chainIndex++;
						}

						// Unregistering removes the chain's timers and tracking right away.
						// RefreshChainCallback registers the replacement when the server answers.
						UnregisterQuestChain(chainIndex.ToString());
						RequestRefreshChain(chainIndex);
                    }
                    
                    else if (obj is QuestProgress)
                    {
                        if (QuestExpired != null)
                            QuestExpired(obj as QuestProgress);
                    }
                    else
                    {
                        Debug.LogError("Code shouldn't reach here. An unknown typed object(" + obj.GetType().Name + ") is present in '_questTimers' collection.");
                    }
                }
            }

            // Rings only lose their timer here. Quests also lose handler registration and tracking
            // info, and chains are unregistered by Id.
            foreach (var obj in expiredObjects)
            {
                _questTimers.Remove(obj);

                if (obj is QuestProgress)
                {
                    UntrackQuest(obj as QuestProgress);
                }
                else if (obj is QuestChainProgress)
                {
                    UnregisterQuestChain((obj as QuestChainProgress).Id.ToString());
                }
            }
        }

        /// <summary>
        /// Loops until StopCoroutine is called on focus loss. After each frame it subtracts the
        /// scaled frame time, for example about 0.0167 s at 60 fps.
        /// </summary>
        IEnumerator TimeCounter()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                var elapsed = TimeSpan.FromSeconds(Time.deltaTime);
                ReduceQuestTimers(elapsed);
            }
        }

        /// <summary>
        /// Returns zero both for an object with no timer and for one already expired and removed,
        /// so callers cannot tell these apart.
        /// </summary>
        public TimeSpan GetTimeLeft(object obj)
        {
            if (!_questTimers.ContainsKey(obj))
                return TimeSpan.Zero;

            return _questTimers[obj];
        }

        /// <summary>
        /// Stores the span from SlotDateTimeNow to expiresOn once. An existing entry is kept
        /// unchanged, and MinValue means no expiry. An expiry at 10:05 with now at 10:00 stores 5
        /// minutes. A date in the past stores a negative span, which expires on the next reduction.
        /// </summary>
        private void AddTimerForObject(object obj, DateTime expiresOn)
        {
            if (_questTimers.ContainsKey(obj) || expiresOn == DateTime.MinValue)
                return;

            var timer = expiresOn - GameController.SlotDateTimeNow;
            _questTimers.Add(obj, timer);
        }

        /// <summary>
        /// Re-registering an Id first unregisters the old object, because Dictionary.Add throws on
        /// a duplicate key.
        /// </summary>
        public void RegisterQuestChain(QuestChainProgress questChain)
        {
            var questChainIdStr = questChain.Id.ToString();
            var prefsKey = "Quest_" + questChainIdStr;

            if (_activeQuestChains.ContainsKey(questChainIdStr))
                UnregisterQuestChain(questChainIdStr);

            DateTime prevExpireDate;
            // The expiry date of the last announced ring is kept in PlayerPrefs under
            // "Quest_<id>". When it is missing or unparsable, MinValue is used, so the first
            // registration always announces.
            if (!DateTime.TryParse(PlayerPrefs.GetString(prefsKey, string.Empty), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out prevExpireDate))
                prevExpireDate = DateTime.MinValue;

            var currentExpireDate = questChain.GetCurrentChainProgress().ExpiresOn;
            // Announces only when the current ring expires more than one minute after the stored
            // date. Stored 12:00 and current 12:00:30 gives 0.5 minutes and no event. A new ring a
            // day later raises NewQuestReceived and stores its date.
            if ((currentExpireDate - prevExpireDate).TotalMinutes > 1)
            {
                if (NewQuestReceived != null)
                    NewQuestReceived(questChainIdStr);
                PlayerPrefs.SetString(prefsKey, currentExpireDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            _activeQuestChains.Add(questChain.Id.ToString(), questChain);

            int chainIndex;
            var currentChain = questChain.GetCurrentChainProgress(out chainIndex);

            // Only the chain and its current ring get timers and tracking. Other rings are not
            // tracked here.
            AddTimerForObject(questChain, questChain.ExpiresOn);

            TrackChainRing(currentChain, questChain.Id.ToString(), chainIndex);

            UpdateNotificationBadge();
        }

        public string GetTaskHandle(TaskProgress tp)
        {
            if (_taskTrackingInfo.ContainsKey(tp))
                return _taskTrackingInfo[tp].Checksum;

            return null;
        }

        /// <summary>
        /// Joins the chain Id, the ring's ExpiresOn in default DateTime text, the quest index and
        /// the task type name, then hashes the result with MD5. The chain must already be in
        /// _activeQuestChains. Two tasks of the same type in the same quest get the same checksum.
        /// </summary>
        private string CreateTaskChecksum(TaskProgress tp, string questChainId, int chainRingIndex, int questIndex)
        {
            // Combine to create
            var magic = questChainId;
            var chain = _activeQuestChains[questChainId].ChainProgresses[chainRingIndex];

            magic += chain.ExpiresOn;
            magic += questIndex;
            magic += tp.Task.TaskType;

            return magic.MD5Hash();
        }

        /// <summary>
        /// An unknown Id does nothing. Otherwise the chain, every ring timer and every quest in
        /// every ring are released. A special quest not yet moved into a ring is not touched.
        /// </summary>
        public void UnregisterQuestChain(string questChainId)
        {
            if (!_activeQuestChains.ContainsKey(questChainId))
                return;

            var questChain = _activeQuestChains[questChainId];

            _activeQuestChains.Remove(questChainId);

            if (_questTimers.ContainsKey(questChain))
                _questTimers.Remove(questChain);

            foreach (var chain in questChain.ChainProgresses)
            {
                if (_questTimers.ContainsKey(chain))
                    _questTimers.Remove(chain);

                foreach (var quest in chain.QuestProgresses)
                {
                    UntrackQuest(quest);
                }
            }
        }

        /// <summary>
        /// chainIndex is -1 and the result is null when the Id is not registered.
        /// </summary>
        public ChainProgress GetCurrentChainProgress(string questId, out int chainIndex)
        {
            if (_activeQuestChains.ContainsKey(questId))
            {
                return _activeQuestChains[questId].GetCurrentChainProgress(out chainIndex);
            }

            chainIndex = -1;
            return null;
        }

        public ChainProgress GetCurrentChainProgress(string questId)
        {
            if (_activeQuestChains.ContainsKey(questId))
            {
                return _activeQuestChains[questId].GetCurrentChainProgress();
            }

            return null;
        }

        public QuestChainProgress GetQuestChainProgress(string questId)
        {
            if (_activeQuestChains.ContainsKey(questId))
            {
                return _activeQuestChains[questId];
            }

            return null;
        }


        /// <summary>
        /// Types left out of this table, if any, are tracked without handler registration, and
        /// TrackQuest and UntrackQuest check for that. FinishTask does not check.
        /// </summary>
        Dictionary<TaskType, BaseTaskHandler> GetTaskHandlers()
		{
			return new Dictionary<TaskType, BaseTaskHandler>
			{
			    {TaskType.CollectHourlyRewards, new CollectHourlyRewardsTaskHandler(_gameController)},
			    {TaskType.EarnCoins, new EarnCoinsTaskHandler()},
			    {TaskType.Gamble, new GambleTaskHandler()},
			    {TaskType.ReachLevel, new ReachLevelTaskHandler(_gameController)},
			    {TaskType.SpendCoins, new SpendCoinsTaskHandler()},
			    {TaskType.Spin, new SpinTaskHandler()},
			    {TaskType.UnlockSlot, new UnlockSlotTaskHandler(_gameController)},
			    {TaskType.WinFromSpin, new WinFromSpinTaskHandler()},
			    {TaskType.WinJackpot, new WinJackpotTaskHandler()}
			};
   		}
		
		
		
        /// <summary>
        /// Quest indices follow list order, so TaskInfo.QuestIndex matches the quest's position in
        /// QuestProgresses, which FinishTask relies on. A special quest that is available is
        /// fetched from the server here.
        /// </summary>
        void TrackChainRing(ChainProgress chain, string questChainId, int chainIndex)
        {
            AddTimerForObject(chain, chain.ExpiresOn);
            int questIndex = 0;
            foreach (var quest in chain.QuestProgresses)
            {
                TrackQuest(quest, questChainId, chainIndex, questIndex++);
            }

            if (chain.IsSpecialQuestAvailable())
            {
                AddSpecialQuestToChainRing(chain, GetQuestChainProgress(questChainId));
            }
        }

        /// <summary>
        /// A completed quest only gets task descriptions, with no timer or tracking. For an open
        /// quest, if a handler refuses a task, the whole quest is untracked, which also undoes
        /// tasks added earlier in the loop.
        /// </summary>
        private void TrackQuest(QuestProgress questProgress, string questChainId, int chainIndex, int questIndex)
        {
            if (questProgress.IsCompleted())
            {
                foreach (var task in questProgress.TaskProgresses)
                {
                    task.Task.Description = _descriptionGenerator.GetTaskDescription(task.Task);
                }
            }
            else
            {
                AddTimerForObject(questProgress, questProgress.ExpiresOn);

                foreach(var tp in questProgress.TaskProgresses)
                {
                    if (_taskHandlers.ContainsKey(tp.Task.TaskType)
                        &&!_taskHandlers[tp.Task.TaskType].RegisterTaskProgress(tp))
                    {
                        _log.Error(string.Format("{0} - This task cannot be registered.", tp.Task.Description),string.Empty);
                        UntrackQuest(questProgress);
                        break;
                    }

                    tp.Task.Description = _descriptionGenerator.GetTaskDescription(tp.Task);
                    // Add throws if this TaskProgress is already tracked, so a quest must be
                    // untracked before it is tracked again.
                    _taskTrackingInfo.Add(tp, new TaskInfo { ChainRingIndex = chainIndex, QuestChainId = questChainId, QuestIndex = questIndex, Checksum = CreateTaskChecksum(tp, questChainId, chainIndex, questIndex) });
                    tp.ProgressMade += OnTaskProgressMade;
                }
            }
        }

        /// <summary>
        /// Forwards every progress change, then runs the completion cascade once the task reports
        /// completion.
        /// </summary>
        void OnTaskProgressMade(TaskProgress sender)
        {
            if (TaskProgressMade != null) 
                TaskProgressMade(sender);

            if (sender.IsCompleted())
                FinishTask(sender);
        }

        /// <summary>
        /// The handler indexer requires a handler for the task type. TaskInfo is read before the
        /// entry is removed, because its indices are needed below to reach the quest.
        /// </summary>
        void FinishTask(TaskProgress task)
        {
            _taskHandlers[task.Task.TaskType].UnregisterTaskProgress(task);
            task.ProgressMade -= OnTaskProgressMade;

            var questInfo = _taskTrackingInfo[task];

            if (ObscuredPrefs.HasKey (GetTaskHandle (task))) {
				ObscuredPrefs.DeleteKey (GetTaskHandle (task));
			}

            _taskTrackingInfo.Remove(task);

            if (TaskFinished != null)
                TaskFinished(task);

            var questChain = _activeQuestChains[questInfo.QuestChainId];
            var chainRing = questChain.ChainProgresses[questInfo.ChainRingIndex];
            var quest = chainRing.QuestProgresses[questInfo.QuestIndex];

            if (quest.IsCompleted())
                FinishQuest(quest, chainRing, questChain);
        }

        /// <summary>
        /// Once the quest is untracked, either the ring is finished or, if the ring now offers a
        /// special quest, its content is requested.
        /// </summary>
        void FinishQuest(QuestProgress quest, ChainProgress chainRing, QuestChainProgress questChain)
        {
            if (QuestFinished != null)
                QuestFinished(quest);

            UntrackQuest(quest);

            if (chainRing.IsCompleted())
            {
                FinishChainRing(chainRing, questChain);
            }
            else if (chainRing.IsSpecialQuestAvailable())
            {
                AddSpecialQuestToChainRing(chainRing, questChain);
            }
        }

        /// <summary>
        /// Finds the ring's index by reference and builds "chainId,ringIndex,questCount". The count
        /// is the index the special quest will take. Chain 0, ring 2 with 3 quests gives "0,2,3".
        /// The handler is declared as null first so the lambda can unsubscribe itself, and it
        /// reacts to one QuestProgressRefreshed only.
        /// </summary>
        void AddSpecialQuestToChainRing(ChainProgress chainRing, QuestChainProgress questChain)
        {
            Action<QuestProgressDTO> onRefreshed = null;

            int chainIndex = 0;          
            foreach (var chain in questChain.ChainProgresses)
            {
                if (chain == chainRing)
                    break;
                chainIndex++;
            }

            var stringId = questChain.Id + "," + chainIndex + "," + chainRing.QuestProgresses.Count;

            onRefreshed = (qp) =>
            {
                QuestProgressRefreshed -= onRefreshed;
                RefreshSpecialQuestProgress(stringId, qp);
            };

            QuestProgressRefreshed += onRefreshed;

            RequestRefreshQuestProgress(stringId);
        }

        /// <summary>
        /// Reads only the chain Id and ring index from the id string. Progress and task are copied
        /// by position into the existing special quest, so the response must not list more tasks
        /// than that quest already has.
        /// </summary>
        void RefreshSpecialQuestProgress(string stringId, QuestProgressDTO questProgress)
        {
            var splitId = stringId.Split(',');

            var questChain = _activeQuestChains[splitId[0].ToString()];
            var chainIndex = int.Parse(splitId[1]);
            var chainRing  = questChain.ChainProgresses[chainIndex];

            // steal from chain ring
            var specialQuest = chainRing.SpecialQuestProgress;
            var taskIndex = 0;

            foreach (var taskProgressDto in questProgress.TaskProgresses)
            {
                specialQuest.TaskProgresses[taskIndex].Progress = taskProgressDto.Progress;
                specialQuest.TaskProgresses[taskIndex++].Task = taskProgressDto.Task.ConvertToTaskBaseObject();
            }

            // The special quest becomes a regular quest of the ring. The slot is cleared, so
            // IsSpecialQuestAvailable is checked against the new state next time.
            chainRing.QuestProgresses.Add(specialQuest);
            chainRing.SpecialQuestProgress = null;

            // quest might be already completed at this point
            if (specialQuest.IsCompleted())
            {
                foreach (var tp in specialQuest.TaskProgresses)
                    tp.Task.Description = _descriptionGenerator.GetTaskDescription(tp.Task);
                _log.Write("Special quest is already completed. (" + specialQuest.TaskProgresses[0].Task.Description + ")",string.Empty);
                FinishQuest(specialQuest, chainRing, questChain);
            }
            else
            {
                // IndexOf gives its new position at the end of the ring's list, keeping
                // TaskInfo.QuestIndex valid.
                TrackQuest(specialQuest, questChain.Id.ToString(), chainIndex, chainRing.QuestProgresses.IndexOf(specialQuest));
            }
        }

        /// <summary>
        /// The chain timer is removed only when the whole chain is complete. The chain stays
        /// registered, and no next ring is tracked here.
        /// </summary>
        void FinishChainRing(ChainProgress chainRing, QuestChainProgress questChain)
        {
            if (ChainFinished != null)
                ChainFinished(chainRing);

            if (questChain.IsCompleted())
            {
                FinishQuestChain(questChain);
				if (_questTimers.ContainsKey(questChain))
				{
					_questTimers.Remove(questChain);
				}
            }
        }

        void FinishQuestChain(QuestChainProgress questChain)
        {
            if (QuestChainFinished != null)
                QuestChainFinished(questChain);
        }

        /// <summary>
        /// Can be called for a quest that was never tracked. Each removal is guarded, and removing
        /// an event handler that is not attached does nothing.
        /// </summary>
        void UntrackQuest(QuestProgress questProgress)
        {
            if (_questTimers.ContainsKey(questProgress))
                _questTimers.Remove(questProgress);

            foreach (var task in questProgress.TaskProgresses)
            {
                if (_taskHandlers.ContainsKey(task.Task.TaskType))
                    _taskHandlers[task.Task.TaskType].UnregisterTaskProgress(task);

                if (_taskTrackingInfo.ContainsKey(task))
                {
                    if (ObscuredPrefs.HasKey (GetTaskHandle (task))) {
						ObscuredPrefs.DeleteKey (GetTaskHandle (task));
					}

                    _taskTrackingInfo.Remove(task);
                }

                task.ProgressMade -= OnTaskProgressMade;
            }
        }


        /// <summary>
        /// Builds new progress objects in DTO order, so list indices match the indices the server
        /// uses in id strings. The special quest is built the same way, or left null. The result is
        /// not registered.
        /// </summary>
        public QuestChainProgress PopulateQuestChainProgressFromDTO(QuestChainProgressDTO questChainProgressDTO)
        {
            var chainProgresses = new List<ChainProgress>();

            foreach (var chainProgressDTO in questChainProgressDTO.ChainProgresses)
            {               
                var questProgresses = new List<QuestProgress>();

                foreach (var questProgressDto in chainProgressDTO.QuestProgresses)
                {                  
                    var taskProgresses = new List<TaskProgress>();
                    
                    foreach (var taskProgressDto in questProgressDto.TaskProgresses)
                    {                        
                        var taskProgress = new TaskProgress(taskProgressDto.Task.ConvertToTaskBaseObject(), taskProgressDto.Progress);
                        taskProgresses.Add(taskProgress);
                    }

                    questProgresses.Add(new QuestProgress(taskProgresses, questProgressDto.Reward.ConvertToQuestReward(), questProgressDto.ExpiresOn, questProgressDto.IsClaimed));
                }

                QuestProgress specialQuestProgress = null;
                if (chainProgressDTO.SpecialQuestProgress != null)
                {
                    var specialTaskProgresses = new List<TaskProgress>();
                    foreach (var taskProgressDto in chainProgressDTO.SpecialQuestProgress.TaskProgresses)
                    {
                        var taskProgress = new TaskProgress(taskProgressDto.Task.ConvertToTaskBaseObject(), taskProgressDto.Progress);
                        specialTaskProgresses.Add(taskProgress);
                    }

                    specialQuestProgress = new QuestProgress(specialTaskProgresses, chainProgressDTO.SpecialQuestProgress.Reward.ConvertToQuestReward(), chainProgressDTO.SpecialQuestProgress.ExpiresOn, chainProgressDTO.SpecialQuestProgress.IsClaimed);
                }

                chainProgresses.Add(new ChainProgress(questProgresses, chainProgressDTO.Reward.ConvertToQuestReward(), chainProgressDTO.ExpiresOn, specialQuestProgress, chainProgressDTO.IsClaimed));
            }

            var questChainProgress = new QuestChainProgress(questChainProgressDTO.Id, chainProgresses, questChainProgressDTO.ExpiresOn, questChainProgressDTO.IsClaimed);
            return questChainProgress;
        }

        /// <summary>
        /// Applies each reward item to local state by type. Types without a case are skipped.
        /// ExtraSpin amounts are cast to int.
        /// </summary>
        void ClaimReward(QuestRewardDTO questReward)
        {
            foreach (var questRewardItem in questReward.Rewards)
            {
                switch (questRewardItem.RewardType)
                {
                    case QuestRewardType.Coin:
                        _gameController.SetGold(_gameController.GetGold() + questRewardItem.Amount, 1f);
                        break;
                    case QuestRewardType.Xp:
                        _log.Error("XP GAINED","");
                        _gameController.LevelController.GainXp(questRewardItem.Amount);
                        break;
                    case QuestRewardType.StatusPoint:
                        _gameController.SetStatusPoints(_gameController.GetStatusPoints() + questRewardItem.Amount);
                        break;
					case QuestRewardType.ExtraSpin:
					_gameController.UserController.ChangeWofSpinCount ((int)questRewardItem.Amount);
						break;
                }
            }
        }
        /// <summary>
        /// Not guarded by the waiting flag, so several refreshes can be pending. The answer arrives
        /// through RefreshQuestCallback.
        /// </summary>
        public void RequestRefreshQuestProgress(string idString)
        {
			PanHTTPRequest request = new PanHTTPRequest(new Uri(ConnectionController.RefreshQuestProgress), HTTPMethods.Post, RefreshQuestCallback);
            request.AddField("idString", idString);
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Any status other than 200 is only logged. A pending special-quest handler then stays
        /// attached until a later QuestProgressRefreshed.
        /// </summary>
        void RefreshQuestCallback(HTTPRequest originalrequest, HTTPResponse response)
        {
            if (response.StatusCode == 200)
            {

                var refreshResponse = SlotExtraUtils.JsonDeserializer<RefreshQuestProgressResponseDTO>.DeserializeWithLocalTime(response.DataAsText);

                FireQuestProgressRefreshed(refreshResponse.questProgress);

                _log.Write("RefreshQuest Successful!", "RefreshQuestCallback");
            }
            else
            {
                _log.Error("Problem at refreshing quest!", "RefreshQuestCallback");
            }
        }

        /// <summary>
        /// Returns true when a claim is already pending and nothing is sent, and false when a
        /// request was sent.
        /// </summary>
        public bool RequestClaimQuestReward(string idString)
        {
            _log.Error("RequestClaimQuestReward","");
            if (_isWaitingForRequest)
                return true;

            _isWaitingForRequest = true;

			var request = new PanHTTPRequest(new Uri(ConnectionController.ClaimQuestReward), HTTPMethods.Post, ClaimRewardCallback);
            request.AddField("idString", idString);
            request.SendRequest(PanRequestTypes.Critical);

            return false;
        }

        void ClaimRewardCallback(HTTPRequest originalRequest, HTTPResponse response)
        {
            _log.Error("ClaimRewardCallback","");

            // Both claim requests share this callback, so the request URI shows which endpoint was
            // used.
            bool isUnClaimed = originalRequest.Uri.AbsoluteUri == ConnectionController.ClaimUnclaimedQuestReward;

            if (response.StatusCode == 200)
            {
                
				var claimResponse = JsonMapper.ToObject<ClaimQuestRewardResponseDTO>(response.DataAsText);
                ClaimReward(claimResponse.reward);
                FireQuestRewardClaimed(true, isUnClaimed);
               
                _log.Write("ClaimReward Sucessful!", "ClaimRewardCallback");
            }
            else
            {
                FireQuestRewardClaimed(false, isUnClaimed);
                _log.Error("Problem at claiming reward!", "ClaimRewardCallback");
            }
          
			// Cleared on success and on failure, which allows the next claim.
			_isWaitingForRequest = false;
        }
      

        /// <summary>
        /// Sends the chain Id. RefreshChainCallback replaces the chain locally with the answer.
        /// </summary>
        public void RequestRefreshChain(int id)
        {
			var request = new PanHTTPRequest(new Uri(ConnectionController.RefreshChain), HTTPMethods.Post, RefreshChainCallback);
            request.AddField("id", id.ToString());
            request.SendRequest(PanRequestTypes.Critical);
            _log.Write("RequestRefreshChain","");
        }

        /// <summary>
        /// On 200 the new chain replaces the entry with the same Id in the user's list. If there is
        /// none, nothing is added. The chain is re-registered, replacing the old registration, and
        /// the unclaimed reward list is rebuilt from scratch.
        /// </summary>
        void RefreshChainCallback(HTTPRequest originalRequest, HTTPResponse response)
        {
            _log.Write("RequestRefreshChain Callback. Response: " + response.StatusCode, "");
            if (response.StatusCode == 200)
            {

                var unclaimedRewardResponseDTO = SlotExtraUtils.JsonDeserializer<UnclaimedRewardResponseDTO>.DeserializeWithLocalTime(response.DataAsText);

                var newProgress = unclaimedRewardResponseDTO.newProgress;
                var unClaimedRewards = unclaimedRewardResponseDTO.unclaimedRewards;

                var progress = PopulateQuestChainProgressFromDTO(newProgress);
                for (int i = 0; i < _gameController.ActiveUser.QuestChainProgresses.Count; i++)
                {
                    if (_gameController.ActiveUser.QuestChainProgresses[i].Id == progress.Id)
                    {
                        _gameController.ActiveUser.QuestChainProgresses[i] = progress;
                        break;
                    }
                }


                RegisterQuestChain(progress);

                _gameController.ActiveUser.UnclaimedQuestRewards.Clear();

                foreach (var unclaimedReward in unClaimedRewards)
                {
                    _gameController.ActiveUser.UnclaimedQuestRewards.Add(unclaimedReward.ConvertToQuestReward());
                }

                if (ChainRefreshed != null)
                    ChainRefreshed.Invoke();

                _log.Write("RefreshChain Sucessfull!", "RefreshChainCallback");

            }
            else
            {
                _log.Error("Problem at RefreshChain!", "RefreshChainCallback");
            }
        }

        /// <summary>
        /// Shares the waiting flag with RequestClaimQuestReward, so the two kinds of claim exclude
        /// each other. It returns true when refused and false when sent.
        /// </summary>
        public bool RequestClaimUnclaimedQuestReward(int id)
        {
            if (_isWaitingForRequest)
                return true;

            _isWaitingForRequest = true;

			var request = new PanHTTPRequest(new Uri(ConnectionController.ClaimUnclaimedQuestReward), HTTPMethods.Post, ClaimRewardCallback);
            request.AddField("id", id.ToString());
            request.SendRequest(PanRequestTypes.Critical);

            return false;
        }

      
        public void FireQuestRewardClaimed(bool isSuccess, bool isUnclaimed)
        {
            if (QuestRewardClaimed != null)
                QuestRewardClaimed(isSuccess, isUnclaimed);
        }


        public void FireQuestProgressRefreshed(QuestProgressDTO questProgress)
        {         
            if (QuestProgressRefreshed != null)
            {
                QuestProgressRefreshed.Invoke(questProgress);
            }
        }

    }
}
