/*
 * Counts hourly reward collections toward quest tasks. The handler subscribes to the static
 * BonusRewardController.RewardReceived in its constructor and removes that subscription in its
 * finalizer. Each non-null reward builds event parameters from the active user's consecutive bonus
 * count and the request's reward and time. It then advances every registered task by one and
 * raises CollectedHourlyRewards.
 */
using System;
using Assets.Scripts.Controllers;
using Newtonsoft.Json.Linq;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class CollectHourlyRewardsTaskEventParams : TaskEventParams
    {
        public CollectHourlyRewardsTaskEventParams()
        {
        }

        public int ConsecutiveRewards;
        public int Reward;
        public DateTime CollectionTime;
    }

    public class CollectHourlyRewardsTaskHandler : BaseTaskHandler
    {
        private readonly GameController _gameController;
        private TaskType _allowedTaskType;

        public CollectHourlyRewardsTaskHandler(GameController gameController)
        {
            _gameController = gameController;
            BonusRewardController.RewardReceived += OnRewardReceived;
        }

        public override TaskType AllowedTaskType
        {
            get { return TaskType.CollectHourlyRewards; }
        }

        public event Action<CollectHourlyRewardsTaskEventParams> CollectedHourlyRewards;

        ~CollectHourlyRewardsTaskHandler()
        {
            BonusRewardController.RewardReceived -= OnRewardReceived;
        }

        private void OnRewardReceived(RewardRequestDTO rewardRequestDto)
        {
            // A failed hourly request is reported with null: nothing was collected.
            if (rewardRequestDto == null) return;
            var eventParams = new CollectHourlyRewardsTaskEventParams
            {
                ConsecutiveRewards = _gameController.ActiveUser.ConsecutiveHourlyBonus,
                Reward = rewardRequestDto.reward,
                CollectionTime = rewardRequestDto.time,
            };
            // Tasks are updated before the public event is raised, so its listeners already see
            // the new progress.
            UpdateTasks(eventParams);

            if (CollectedHourlyRewards != null)
            {
                CollectedHourlyRewards(eventParams);
            }
        }

        protected override void UpdateTasks(TaskEventParams eventParams)
        {
            base.UpdateTasks(eventParams);

            var hourlyEventParams = eventParams as CollectHourlyRewardsTaskEventParams;
            if (hourlyEventParams != null)
            {
                // Every registered task gets +1 per collection, whatever the reward size or
                // streak. The reverse loop keeps later indices valid if a ProgressMade listener
                // removes the current task.
                for (int i = _currentTasks.Count - 1; i >= 0; i--)
                {
                    var task = _currentTasks[i];
                    task.IncrementProgress(1);
                }
            }
        }
    }
}
