/*
 * Advances unlock-slot quest tasks from game events, subscribing in the constructor to the level
 * controller's slot-unlock event and the game controller's rank change. On an unlock it builds
 * params stamped with local time, runs the base update, sets each current task's progress from the
 * unlocked slot's filtered index, then re-raises the params through SlotUnlocked. A qualifying
 * rank change fills every task to its target.
 */
namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    using System;

    using Assets.Scripts.Controllers;
    using Assets.Scripts.Model;
    using SlotExtraLibrary.Helpers.Enums;

    public class UnlockSlotTaskHandler : BaseTaskHandler
    {
        private GameController _gameController;

        public UnlockSlotTaskHandler(GameController gameController)
        {
            _gameController = gameController;
            _gameController.LevelController.SlotUnlocked += LevelControllerOnSlotUnlocked;
            _gameController.RankChanged += this.GameControllerOnRankChanged;
        }

        public override TaskType AllowedTaskType
        {
            get
            {
                return TaskType.UnlockSlot;
            }
        }
        
        public event Action<UnlockSlotTaskEventParams> SlotUnlocked;

        private void GameControllerOnRankChanged(RankBenefits rankBenefits)
        {
            // Ruby or any higher rank (SlotItem locks no slot from it on) completes every task.
            if (rankBenefits.Rank >= Ranks.Ruby)
            {
                // Iterating from the end keeps the loop from skipping entries if completing a task
                // removes it from _currentTasks.
                for (var i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    var target = task.Task.TargetValue;
                    // The remaining amount, e.g. target 5 and progress 2 give 3, bringing progress
                    // exactly to target.
                    long diff = target - task.Progress;
                    task.IncrementProgress(diff);
                }
            }
        }

        private void LevelControllerOnSlotUnlocked(SlotItemInfo unlockedSlot)
        {
            var eventParams = new UnlockSlotTaskEventParams() {UnlockedSlot = unlockedSlot, UnlockTime = DateTime.Now};
            // Tasks are updated before SlotUnlocked subscribers are told of the unlock.
            this.UpdateTasks(eventParams);
            if (this.SlotUnlocked != null)
            {
                this.SlotUnlocked(eventParams);
            }
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            UnlockSlotTaskEventParams unlockEventParams = eventParams as UnlockSlotTaskEventParams;
            if (unlockEventParams != null)
            {
                for (var i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    // Progress is set absolutely, not added: unlocking the slot at filtered index
                    // 4 sets progress to 5 whatever it was before.
                    task.SetProgress(_gameController.GetFilteredSlotIndex(unlockEventParams.UnlockedSlot) + 1);
                }
            }
        }
    }
}
