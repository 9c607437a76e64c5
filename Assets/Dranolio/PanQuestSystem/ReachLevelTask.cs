namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Task met when the player's level reaches TargetValue; progress is the current level.
    /// </summary>
    public class ReachLevelTask : TaskBase
    {
        public ReachLevelTask(int targetValue,
                        TaskDifficulty difficulty,
                        string description,
                        int minLevel,
                        int maxLevel) : base(targetValue, difficulty, description, minLevel, maxLevel)
        {
        }

        public override TaskType TaskType
        {
            get { return TaskType.ReachLevel; }
        }
    }
}
