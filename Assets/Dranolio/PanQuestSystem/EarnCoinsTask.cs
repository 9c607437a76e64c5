/*
 * Declares the quest task for earning coins, which can be tied to one slot. Besides TaskBase's
 * fields it records a SlotChoosingLogicType and reports TaskType.EarnCoins.
 */
namespace Assets.Dranolio.PanQuestSystem
{
    public class EarnCoinsTask : TaskBase
    {
        public EarnCoinsTask()
        {
        }

        /// <summary>
        /// The slot id set here is what DescriptionGenerator turns into a slot name, with 0 and -1
        /// meaning any slot.
        /// </summary>
        public EarnCoinsTask(int targetValue,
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
            // Sets SlotId, as every task constructor that takes a slot id does.
            SlotChoosingLogic = slotChoosingLogicType;
            SlotId = slotId;
        }

        public override TaskType TaskType
        {
            get { return TaskType.EarnCoins; }
        }

        /// <summary>
        /// This class only stores the value and never reads it.
        /// </summary>
        public SlotChoosingLogicType SlotChoosingLogic { get; set; }
    }
}
