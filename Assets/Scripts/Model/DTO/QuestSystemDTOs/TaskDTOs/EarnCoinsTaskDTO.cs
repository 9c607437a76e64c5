/*
 * Earn-coins task. Conversion takes the shared values from the base TaskBase and adds slot
 * choosing logic and slot id, in that order, to build an EarnCoinsTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
    public class EarnCoinsTaskDTO : TaskBaseDTO
    {
        public EarnCoinsTaskDTO()
        {
        }

        public SlotChoosingLogicType SlotChoosingLogic;
        public int SlotId;

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new EarnCoinsTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel, task.MaxLevel,
                SlotChoosingLogic, SlotId);
        }
    }
}
