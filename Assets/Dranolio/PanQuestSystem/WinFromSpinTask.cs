namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Task counting spins that bring the given kind of reward, in any slot.
    /// </summary>
    public class WinFromSpinTask : TaskBase
    {
        public WinFromSpinTask(int targetValue,
            TaskDifficulty difficulty,
            string description,
            int minLevel,
            int maxLevel,
            SpinRewardType targetSpinRewardType) : base(targetValue, difficulty, description, minLevel, maxLevel)
        {
            TargetSpinRewardType = targetSpinRewardType;
        }

        public override TaskType TaskType
        {
            get { return TaskType.WinFromSpin; }
        }

        public SpinRewardType TargetSpinRewardType { get; set; }
    }
}
