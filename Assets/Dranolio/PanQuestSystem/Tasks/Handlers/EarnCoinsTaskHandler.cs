/*
 * Turns coin winnings from three sources into progress on earn-coins tasks: finished spins, closed
 * bonus mini-games and double-up rounds. The constructor subscribes to static events on
 * SpinController, SceneSlotGame and UIDoubleGame. Each callback drops zero winnings, then builds
 * an EarnCoinsTaskEventParams with the amount and slot id. It passes these to UpdateTasks and then
 * raises CoinsEarned with the same object, so listeners see the event only after progress is
 * applied. UpdateTasks adds the amount to each registered entry whose SlotId is -1 or equals the
 * event's slot.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Assets.SlotPerfectKit.Scripts;
using BE;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class EarnCoinsTaskEventParams : TaskEventParams
    {
        public EarnCoinsTaskEventParams()
        {
        }

        public int SlotId;
        /// <summary>
        /// Held as long because double-up amounts are a long coin count times an int multiplier,
        /// and spin amounts include jackpot prizes.
        /// </summary>
        public long Amount;
    }

    /// <summary>
    /// Adds coin winnings from spins, bonus mini-games and double-up rounds to tasks for the
    /// matching slot, or for any slot when SlotId is -1.
    /// </summary>
    public class EarnCoinsTaskHandler : BaseTaskHandler
    {
        public EarnCoinsTaskHandler()
        {
            SpinController.SpinCompleted += SpinControllerOnSpinCompleted;
            SceneSlotGame.MiniGameHidden += SceneSlotGameOnMiniGameHidden;
            UIDoubleGame.DoubleGameActionDone += UIDoubleGameOnDoubleGameActionDone;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.EarnCoins; }
        }

        public event Action<EarnCoinsTaskEventParams> CoinsEarned;

        /// <summary>
        /// Counts the full doubled amount, for example 500 coins at multiplier 2 add 1000; a zero
        /// multiplier adds nothing.
        /// </summary>
        private void UIDoubleGameOnDoubleGameActionDone(long initialCoins, int multiplier, int round) {
            if (multiplier > 0) {
                // When no slot game is open, the slot id is -2. Such an amount then counts only
                // for entries whose SlotId is -1 or -2.
                var eventParams = new EarnCoinsTaskEventParams
                {
                    Amount = initialCoins * multiplier,
                    SlotId = (GameController.Instance.CurrentSlotGame != null) ? GameController.Instance.CurrentSlotGame.SlotMachine.Id : -2
                };
                UpdateTasks(eventParams);

                if (CoinsEarned != null) {
                    CoinsEarned(eventParams);
                }
            }
        }

        /// <summary>
        /// A bonus win of zero is ignored, so closing a mini-game that paid nothing raises no
        /// progress and no CoinsEarned.
        /// </summary>
        private void SceneSlotGameOnMiniGameHidden(long bonusWin, int slotId) {
            if (bonusWin > 0) {
                var eventParams = new EarnCoinsTaskEventParams
                {
                    Amount = bonusWin,
                    SlotId = slotId
                };
                UpdateTasks(eventParams);

                if (CoinsEarned != null) {
                    CoinsEarned(eventParams);
                }
            }
        }

        private void SpinControllerOnSpinCompleted(string slotName,
            int slotId,
            int line,
            long bet,
            SpinResult result)
        {
            // The jackpot prize is added only inside this check. A spin with Win 2000 and a
            // jackpot prize of 50000 adds 52000, but a spin whose Win is 0 adds nothing even when
            // Jackpot is set.
            if (result.Win > 0)
            {
                var eventParams = new EarnCoinsTaskEventParams
                {
                    Amount = result.Win + (result.Jackpot ? result.JackpotResponseData.totalJackpotPrize : 0L),
                    SlotId = slotId
                };
                UpdateTasks(eventParams);

                if (CoinsEarned != null) {
                    CoinsEarned(eventParams);
                }
            }
        }

        /// <summary>
        /// Removes all three static subscriptions that the constructor added.
        /// </summary>
        ~EarnCoinsTaskHandler()
        {
            SpinController.SpinCompleted -= SpinControllerOnSpinCompleted;
            SceneSlotGame.MiniGameHidden -= SceneSlotGameOnMiniGameHidden;
            UIDoubleGame.DoubleGameActionDone -= UIDoubleGameOnDoubleGameActionDone;
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var earnEventParams = eventParams as EarnCoinsTaskEventParams;
            if (earnEventParams != null)
            {
                // Iterates backwards so that a listener may unregister the current entry while the
                // loop runs.
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    // Compares against the slot id carried by the event, not the currently open
                    // slot machine.
                    if ((task.Task.SlotId == -1) || (task.Task.SlotId == earnEventParams.SlotId))
                    {
                        task.IncrementProgress(earnEventParams.Amount);
                    }
                }
            }
        }
    }
}
