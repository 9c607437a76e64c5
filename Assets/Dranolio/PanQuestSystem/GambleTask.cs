/*
 * Declares the quest task that counts gambles; it only adds TaskType.Gamble to TaskBase, and
 * DescriptionGenerator words it as "Win N gamble" or "gambles".
 */
namespace Assets.Dranolio.PanQuestSystem
{
    public class GambleTask : TaskBase
    {
        public GambleTask()
        {
        }

        public GambleTask(int targetValue,
                        TaskDifficulty difficulty,
                        string description,
                        int minLevel,
                        int maxLevel) : base(targetValue, difficulty, description, minLevel, maxLevel)
        {
        }

        public override TaskType TaskType
        {
            get { return TaskType.Gamble; }
        }
    }
}
