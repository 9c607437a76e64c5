/*
 * Holds the fields every quest task shares: target, difficulty, description, slot id and level
 * range. Subclasses override TaskType with a constant. On a plain TaskBase the private setter is
 * never called, so TaskType returns the enum's default value.
 */
namespace Assets.Dranolio.PanQuestSystem
{
    public class TaskBase
    {
        public TaskBase()
        {
        }

        public TaskBase(int targetValue,
            TaskDifficulty difficulty,
            string description,
            int minLevel,
            int maxLevel)
        {
            TargetValue = targetValue;
            Difficulty = difficulty;
            Description = description;
            MinLevel = minLevel;
            MaxLevel = maxLevel;
        }

        public virtual TaskType TaskType { get; private set; }
        public int TargetValue { get; set; }
        public TaskDifficulty Difficulty { get; set; }
        public string Description { get; set; }
        public int SlotId { get; set; }
        public int MinLevel { get; set; }
        public int MaxLevel { get; set; }

        /// <summary>
        /// Returns false only when both levels are 0, e.g. 0/0 gives false while 5/5 or 0/10 give
        /// true.
        /// </summary>
        public bool IsLevelRequirementAvailable()
        {
            return MinLevel != MaxLevel || MaxLevel != 0;
        }
    }
}
