using Assets.Scripts.Jackpot;
using Assets.Scripts.Model;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class WinJackpotTaskEventParams : TaskEventParams
    {
        public int SlotId;
        public JackpotTypes JackpotType;
    }

    /// <summary>
    /// Adds one to jackpot tasks when a spin wins a jackpot (Minor, Major or Grand) in the task's
    /// slot, or in any slot when SlotId is -1; JackpotTypes.Any accepts every jackpot.
    /// </summary>
    public class WinJackpotTaskHandler : BaseTaskHandler
    {
        public WinJackpotTaskHandler()
        {
            SpinController.SpinCompleted += OnSpinCompleted;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.WinJackpot; }
        }

        ~WinJackpotTaskHandler()
        {
            SpinController.SpinCompleted -= OnSpinCompleted;
        }

        private void OnSpinCompleted(string slotName, int slotId, int line, long bet, SpinResult result)
        {
            // A jackpot wheel that ends on coins only (winJackpotType None) wins no jackpot.
            if (!result.Jackpot || result.JackpotResponseData.winJackpotType == (int)JackpotTypes.None)
                return;

            var eventParams = new WinJackpotTaskEventParams
            {
                SlotId = slotId,
                JackpotType = (JackpotTypes)result.JackpotResponseData.winJackpotType
            };
            UpdateTasks(eventParams);
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var jackpotEventParams = eventParams as WinJackpotTaskEventParams;
            if (jackpotEventParams != null)
            {
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    var winJackpotTask = task.Task as WinJackpotTask;
                    if (((winJackpotTask.SlotId == -1) || (winJackpotTask.SlotId == jackpotEventParams.SlotId))
                        && ((winJackpotTask.JackpotType == JackpotTypes.Any) || (winJackpotTask.JackpotType == jackpotEventParams.JackpotType)))
                    {
                        task.IncrementProgress(1);
                    }
                }
            }
        }
    }
}
