/*
 * Counts coins wagered on spins toward SpendCoins tasks. The handler subscribes to the static
 * SpinController.SpinCompleted event and computes the stake as lines times bet. It adds that
 * amount to each registered task whose slot matches, then raises CoinsSpent.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class SpendCoinsTaskEventParams : TaskEventParams
    {
        public SpendCoinsTaskEventParams()
        {
        }

        public int SlotId;
        public long Amount;
    }

    public class SpendCoinsTaskHandler : BaseTaskHandler
    {
        public SpendCoinsTaskHandler()
        {
            SpinController.SpinCompleted += SpinControllerOnSpinCompleted;

        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.SpendCoins; }
        }

        public event Action<SpendCoinsTaskEventParams> CoinsSpent;

        ~SpendCoinsTaskHandler()
        {
            SpinController.SpinCompleted -= SpinControllerOnSpinCompleted;
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var spinEventParams = eventParams as SpendCoinsTaskEventParams;
            if (spinEventParams != null)
            {
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    // SlotId -1 matches spins on any slot; any other value must equal the spinning
                    // slot's id, so a task with SlotId 0 only counts spins reporting id 0.
                    if ((task.Task.SlotId == -1) || (task.Task.SlotId == spinEventParams.SlotId))
                    {
                        task.IncrementProgress(spinEventParams.Amount);
                    }
                }
            }
        }

        private void SpinControllerOnSpinCompleted(string slotName,
            int slotId,
            int line,
            long bet,
            SpinResult result)
        {
            // A spin during free spins, or the spin on which free spins end, costs nothing, so
            // both values are zeroed and the amount check below ignores the spin.
            bet = GameController.Instance.CurrentSlotGame.InFreeSpin || result.FreeSpinEnd ? 0 : bet;
            line = GameController.Instance.CurrentSlotGame.InFreeSpin || result.FreeSpinEnd ? 0 : line;

            // For example, 25 lines at a bet of 40 adds 1000; the int times long product is
            // computed as long.
            long amount = line*bet;
            if (amount > 0)
            {
                var eventParams = new SpendCoinsTaskEventParams
                {
                    Amount = amount, 
                    SlotId = slotId
                };
                UpdateTasks(eventParams);

                if (CoinsSpent != null)
                {
                    CoinsSpent(eventParams);
                }
            }
        }
    }
}
