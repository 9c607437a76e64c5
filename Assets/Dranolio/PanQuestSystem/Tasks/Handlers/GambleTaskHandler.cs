/*
 * Counts double-up gamble results toward gamble tasks. The constructor subscribes to two static
 * UIDoubleGame events: one fires for each played round and one fires when the player takes the
 * win. Both callbacks build a GambleTaskEventParams, pass it to UpdateTasks, then raise
 * SingleGambleExecuted or GambleFinished. Progress is added only when Multiplier is positive. Slot
 * ids play no part, so every registered entry is updated.
 */
using System;
using Assets.SlotPerfectKit.Scripts;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class GambleTaskEventParams : TaskEventParams
    {
        public bool Success;
        public long StartCoins;
        public long FinishCoins;
        /// <summary>
        /// Set to -1 for a took-win event, which keeps such events from ever adding progress.
        /// </summary>
        public int Multiplier;
        public int Rounds;
    }

    /// <summary>
    /// Raises progress on gamble tasks by the multiplier of each won double-up round.
    /// </summary>
    public class GambleTaskHandler : BaseTaskHandler
    {
        public GambleTaskHandler() {
            UIDoubleGame.DoubleGameActionDone += UIDoubleGameOnDoubleGameActionDone;
            UIDoubleGame.DoubleGameTookWin += UIDoubleGameOnDoubleGameTookWin;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.Gamble; }
        }

        public event Action<GambleTaskEventParams> SingleGambleExecuted;
        public event Action<GambleTaskEventParams> GambleFinished;

        /// <summary>
        /// Removes both static subscriptions that the constructor added.
        /// </summary>
        ~GambleTaskHandler()
        {
            UIDoubleGame.DoubleGameActionDone -= UIDoubleGameOnDoubleGameActionDone;
            UIDoubleGame.DoubleGameTookWin -= UIDoubleGameOnDoubleGameTookWin;
        }

        /// <summary>
        /// Success is true when any coins were taken. Because Multiplier is -1, this event only
        /// informs GambleFinished listeners and changes no task.
        /// </summary>
        private void UIDoubleGameOnDoubleGameTookWin(long startCoins, long coinsWon, int round) {
            var eventParams = new GambleTaskEventParams
            {
                StartCoins = startCoins,
                FinishCoins = coinsWon,
                Multiplier = -1,
                Success = coinsWon > 0,
                Rounds = round
            };
            UpdateTasks(eventParams);

            if (GambleFinished != null) {
                GambleFinished(eventParams);
            }
        }

        private void UIDoubleGameOnDoubleGameActionDone(long startCoins, int multiplier, int round)
        {
            // FinishCoins is the round's result; 300 coins at multiplier 2 gives 600. A multiplier
            // of 0 gives 0 and Success false.
            var eventParams = new GambleTaskEventParams
            {
                StartCoins = startCoins,
                FinishCoins = startCoins*multiplier,
                Multiplier = multiplier,
                Rounds = round,
                Success = multiplier > 0,
            };
            UpdateTasks(eventParams);

            if (SingleGambleExecuted != null) {
                SingleGambleExecuted(eventParams);
            }
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var gambleEventParams = eventParams as GambleTaskEventParams;
            if (gambleEventParams != null)
            {
                // Every registered entry is updated, whatever its SlotId, in reverse order so a
                // listener can unregister the current entry.
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    // Only won rounds count, and each adds its multiplier, so a win at multiplier
                    // 2 adds 2.
                    if (gambleEventParams.Multiplier > 0) {
                        task.IncrementProgress(gambleEventParams.Multiplier);
                    }
                }
            }
        }
    }
}
