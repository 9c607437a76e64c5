/*
 * Holds the settings of a jackpot-winning task: the base task's target, difficulty, description
 * and level range, plus a slot choosing logic, a slot id and the jackpot kind to count. TaskType
 * is fixed at WinJackpot.
 */
using Assets.Scripts.Jackpot;

namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Task counting jackpots won; JackpotTypes.Any accepts every jackpot and SlotId -1 every slot.
    /// </summary>
    public class WinJackpotTask : TaskBase
    {
        public WinJackpotTask(int targetValue,
            TaskDifficulty difficulty,
            string description,
            int minLevel,
            int maxLevel,
            SlotChoosingLogicType slotChoosingLogicType,
            int slotId,
            JackpotTypes jackpotType) : base(targetValue,
            difficulty,
            description,
            minLevel,
            maxLevel)
        {
            SlotChoosingLogic = slotChoosingLogicType;
            SlotId = slotId;
            JackpotType = jackpotType;
        }

        public override TaskType TaskType
        {
            get { return TaskType.WinJackpot; }
        }

        public SlotChoosingLogicType SlotChoosingLogic { get; set; }
        /// <summary>
        /// The public setter lets the jackpot filter be changed after construction, like
        /// SlotChoosingLogic.
        /// </summary>
        public JackpotTypes JackpotType { get; set; }
    }
}
