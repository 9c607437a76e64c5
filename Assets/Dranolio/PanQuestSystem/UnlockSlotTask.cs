namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Task met by unlocking a slot; TargetValue is the 1-based position of the target slot among
    /// the filtered slots.
    /// </summary>
    public class UnlockSlotTask : TaskBase
    {
        public UnlockSlotTask(int targetValue,
            TaskDifficulty difficulty,
            string description,
            int minLevel,
            int maxLevel,
            SlotChoosingLogicType slotChoosingLogicType,
            int slotId) : base(targetValue,
            difficulty,
            description,
            minLevel,
            maxLevel)
        {
            SlotChoosingLogic = slotChoosingLogicType;
            SlotId = slotId;
        }

        public override TaskType TaskType
        {
            get { return TaskType.UnlockSlot; }
        }

        public SlotChoosingLogicType SlotChoosingLogic { get; set; }
    }
}
