/*
 * Feeds level-ups into ReachLevel tasks. The handler subscribes to the LevelUp event of the given
 * GameController's LevelController and unsubscribes in its finalizer. Each level-up sets every
 * registered task's progress to the new level, then raises LevelReached with the old and new
 * levels and a local-time stamp.
 */
using System;
using Assets.Scripts.Controllers;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class ReachLevelTaskEventParams : TaskEventParams
    {
        public ReachLevelTaskEventParams()
        {
        }

        public int LevelReached;
        public int OldLevel;
        public DateTime LevelUpTime;
    }

    public class ReachLevelTaskHandler : BaseTaskHandler
    {
        private GameController _gameController;

        public ReachLevelTaskHandler(GameController gameController)
        {
            _gameController = gameController;
            _gameController.LevelController.LevelUp += LevelControllerOnLevelUp;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.ReachLevel; }
        }

        public event Action<ReachLevelTaskEventParams> LevelReached;

        ~ReachLevelTaskHandler()
        {
            _gameController.LevelController.LevelUp -= LevelControllerOnLevelUp;
        }

        private void LevelControllerOnLevelUp(int currentLevel, int oldLevel)
        {
            var eventParams = new ReachLevelTaskEventParams
            {
                LevelReached = currentLevel, 
                OldLevel = oldLevel,
                LevelUpTime = DateTime.Now
            };
            UpdateTasks(eventParams);

            if (LevelReached != null)
            {
                LevelReached(eventParams);
            }
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var levelEventParams = eventParams as ReachLevelTaskEventParams;
            if (levelEventParams != null)
            {
                // Iterating from the end keeps the unvisited indices valid if a listener
                // unregisters the task being updated.
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    // Progress is set, not added, so it mirrors the level: a target of 10
                    // completes when the player reaches level 10 or jumps past it.
                    task.SetProgress(levelEventParams.LevelReached);
                }
            }
        }
    }
}
