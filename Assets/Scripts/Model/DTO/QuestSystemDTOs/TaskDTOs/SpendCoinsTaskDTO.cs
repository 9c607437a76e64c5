/*
 * Spend-coins task with the same shape as EarnCoinsTaskDTO. Conversion takes the base TaskBase
 * values and adds slot choosing logic and slot id to build a SpendCoinsTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
    public class SpendCoinsTaskDTO : TaskBaseDTO
    {
        public SpendCoinsTaskDTO()
        {
        }

        public SlotChoosingLogicType SlotChoosingLogic;
        public int SlotId;

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new SpendCoinsTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel, task.MaxLevel,
                SlotChoosingLogic, SlotId);
        }
    }
}
