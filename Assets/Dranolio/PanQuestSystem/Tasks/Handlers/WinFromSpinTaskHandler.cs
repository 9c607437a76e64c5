/*
 * On every completed spin, SpinController's static event reaches OnSpinCompleted. It packs the
 * result and the free spin state into WinFromSpinTaskEventParams and passes them to UpdateTasks.
 * After the base class has handled them, each current task whose target reward kind the spin
 * brought gains one point. IsRewardWon maps each SpinRewardType to one flag of the result.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class WinFromSpinTaskEventParams : TaskEventParams
    {
        public bool InFreeSpin;
        public SpinResult Result;
    }

    /// <summary>
    /// Adds one to every task whose reward kind the finished spin brought: a big, mega, huge or
    /// exxtra win, a bonus game, five of a kind, or a spin made in free spin mode.
    /// </summary>
    public class WinFromSpinTaskHandler : BaseTaskHandler
    {
        public WinFromSpinTaskHandler()
        {
            // Subscribing at construction means every spin from then on reaches this handler.
            SpinController.SpinCompleted += OnSpinCompleted;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.WinFromSpin; }
        }

        ~WinFromSpinTaskHandler()
        {
            SpinController.SpinCompleted -= OnSpinCompleted;
        }

        private void OnSpinCompleted(string slotName, int slotId, int line, long bet, SpinResult result)
        {
            var eventParams = new WinFromSpinTaskEventParams
            {
                // Same free spin test as the spin task: the spin that ends free spins still counts.
                InFreeSpin = GameController.Instance.CurrentSlotGame.InFreeSpin || result.FreeSpinEnd,
                Result = result
            };
            UpdateTasks(eventParams);
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            // Params of any other type are passed to the base only and count for no task.
            var spinEventParams = eventParams as WinFromSpinTaskEventParams;
            if (spinEventParams != null)
            {
                // Walking from the end keeps the indices valid should an entry leave _currentTasks
                // while the loop runs.
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    var winFromSpinTask = task.Task as WinFromSpinTask;
                    if (IsRewardWon(winFromSpinTask.TargetSpinRewardType, spinEventParams))
                    {
                        // One point per spin, whatever its size. A spin that is both a mega win
                        // and five in a row adds one to a MegaWin task and one to a FiveInRow
                        // task.
                        task.IncrementProgress(1);
                    }
                }
            }
        }

        private static bool IsRewardWon(SpinRewardType rewardType, WinFromSpinTaskEventParams eventParams)
        {
            var result = eventParams.Result;
            switch (rewardType)
            {
                case SpinRewardType.BigWin:
                    return result.BigWin;
                case SpinRewardType.MegaWin:
                    return result.MegaWin;
                case SpinRewardType.HugeWin:
                    return result.HugeWin;
                case SpinRewardType.ExxtraWin:
                    // ExxtraWin reads the result's ExtraWin flag.
                    return result.ExtraWin;
                case SpinRewardType.Bonus:
                    return result.BonusGame;
                case SpinRewardType.FiveInRow:
                    return result.FiveInRow;
                case SpinRewardType.FreeSpins:
                    return eventParams.InFreeSpin;
            }

            // Any other reward kind never counts.
            return false;
        }
    }
}
