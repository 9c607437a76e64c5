/*
 * Counts spins toward Spin tasks. On each SpinCompleted the handler records the spin, with bet and
 * line zeroed during free spins, updates every registered task and then raises SpinMade. A max-bet
 * task counts a spin only when it uses the current machine's last line-table entry and the top bet
 * allowed at the player's level. Any other spin task counts a spin whose total stake reaches
 * MinBet. Slot matching uses the GameController's current machine id, not the id passed in the
 * event.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class SpinTaskEventParams : TaskEventParams
    {
        public SpinTaskEventParams()
        {
        }

        public string SlotName;
        public int SlotId;
        public int Line;
        public long Bet;
        public SpinResult Result;
    }

    public class SpinTaskHandler : BaseTaskHandler
    {
        public SpinTaskHandler()
        {
            SpinController.SpinCompleted += OnSpinCompleted;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.Spin; }
        }

        public event Action<SpinTaskEventParams> SpinMade;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        ~SpinTaskHandler()
        {
            SpinController.SpinCompleted -= OnSpinCompleted;
        }

        private void OnSpinCompleted(string slotName, int slotId, int line, long bet, SpinResult result)
        {
            var eventParams = new SpinTaskEventParams
            {
                SlotName = slotName,
                SlotId = slotId,
                Bet = _gameController.CurrentSlotGame.InFreeSpin || result.FreeSpinEnd  ? 0 : bet,
                Line = _gameController.CurrentSlotGame.InFreeSpin || result.FreeSpinEnd ? 0 : line,
                Result = result
            };
            UpdateTasks(eventParams);

            if (SpinMade != null)
            {
                SpinMade(eventParams);
            }
        } 

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var spinEventParams = eventParams as SpinTaskEventParams;
            if (spinEventParams != null)
            {
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var       task     = _currentTasks[i];
                    SpinTask  spinTask = task.Task as SpinTask;
                    if (spinTask.ForceMaxBet) {
                        // The max line count is the last entry of LineTable. The max bet comes
                        // through the level cap for the player's level, indexed Level - 1, so
                        // level 1 reads LevelCaps[0].
                        var        maxLinesCount = _gameController.CurrentSlotMachine.LineTable[_gameController.CurrentSlotMachine.LineTable.Count - 1];
                        long maxBet       = _gameController.BetTableInfo[_gameController.GameInfo.LevelCaps[(int)_gameController.ActiveUser.Level - 1].maxBetIndex];
                        if ((spinTask.SlotId == -1) || (_gameController.CurrentSlotMachine.Id == spinTask.SlotId)) {
                            // Both values must match exactly, so free spins, recorded with 0 lines
                            // and 0 bet, do not count here unless those maxima are themselves 0.
                            if (spinEventParams.Line == maxLinesCount && spinEventParams.Bet == maxBet) {
                                task.IncrementProgress(1);
                            }
                        }
                    } else {
                        if ((spinTask.SlotId == -1) || (_gameController.CurrentSlotMachine.Id == spinTask.SlotId))
                        {
                           // The total stake is bet times lines, e.g. 20 lines at 100 is 2000,
                           // which counts toward a MinBet of 1500. Free spins have a stake of 0,
                           // so they count only when MinBet is 0 or less.
                           if (spinEventParams.Bet * spinEventParams.Line >= spinTask.MinBet)
                           {
                              task.IncrementProgress(1);
                           }
                        }
                    }                    
                }
            }
        }
    }
}
