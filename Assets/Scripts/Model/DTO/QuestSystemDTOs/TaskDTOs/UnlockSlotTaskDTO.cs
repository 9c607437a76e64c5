/*
 * Unlock-slot task. Conversion adds slot choosing logic and slot id after the base TaskBase values
 * to build an UnlockSlotTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs {
    public class UnlockSlotTaskDTO : TaskBaseDTO {
        public UnlockSlotTaskDTO() {

        }

        public SlotChoosingLogicType SlotChoosingLogic;
        public int SlotId;

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new UnlockSlotTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel,
                task.MaxLevel, SlotChoosingLogic, SlotId);
        }
    }
 
}
