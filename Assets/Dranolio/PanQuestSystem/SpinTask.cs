namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Task counting spins, either at maximum lines and bet or at a total stake of at least MinBet;
    /// SlotId -1 accepts spins in any slot.
    /// </summary>
    public class SpinTask : TaskBase
    {
        public SpinTask(int targetValue,
            TaskDifficulty difficulty,
            string description,
            int minLevel,
            int maxLevel,
            long minBet,
            bool forceMaxBet,
            SlotChoosingLogicType slotChoosingLogicType,
            int slotId) : base(targetValue,
            difficulty,
            description,
            minLevel,
            maxLevel)
        {
            MinBet = minBet;
            ForceMaxBet = forceMaxBet;
            SlotChoosingLogic = slotChoosingLogicType;
            SlotId = slotId;
        }

        public override TaskType TaskType
        {
            get { return TaskType.Spin; }
        }

        public long MinBet { get; set; }
        public bool ForceMaxBet { get; set; }
        public SlotChoosingLogicType SlotChoosingLogic { get; set; }
    }
}
