/*
 * Holds the settings of a spend-coins task: the base task's target, difficulty, description and
 * level range, plus a slot choosing logic and a slot id. TaskType is fixed at SpendCoins, so code
 * reading tasks knows which kind this is.
 */
namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Task counting coins wagered on paid spins; SlotId -1 accepts spins in any slot.
    /// </summary>
    public class SpendCoinsTask : TaskBase
    {
        public SpendCoinsTask(int targetValue,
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
            get { return TaskType.SpendCoins; }
        }

        public SlotChoosingLogicType SlotChoosingLogic { get; set; }
    }
}
