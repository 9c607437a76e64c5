/*
 * Declares the quest task that counts hourly reward collections; it adds nothing to TaskBase
 * except reporting TaskType.CollectHourlyRewards, which the handlers and DescriptionGenerator
 * switch on.
 */
namespace Assets.Dranolio.PanQuestSystem
{
    public class CollectHourlyRewardsTask : TaskBase
    {
        public CollectHourlyRewardsTask()
        {
        }

        public CollectHourlyRewardsTask(int targetValue,
            TaskDifficulty difficulty,
            string description,
            int minLevel,
            int maxLevel) : base(targetValue, difficulty, description, minLevel, maxLevel)
        {
        }

        public override TaskType TaskType
        {
            get { return TaskType.CollectHourlyRewards; }
        }
    }
}
