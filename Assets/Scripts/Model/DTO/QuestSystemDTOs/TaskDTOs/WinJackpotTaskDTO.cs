/*
 * Win-jackpot task. Conversion adds slot choosing logic, slot id and the JackpotTypes value, in
 * that order, after the base TaskBase values to build a WinJackpotTask.
 */
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Jackpot;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs {
    public class WinJackpotTaskDTO : TaskBaseDTO {
        public WinJackpotTaskDTO() {
        }

        public SlotChoosingLogicType SlotChoosingLogic;
        public int SlotId;
        public JackpotTypes JackpotType;

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new WinJackpotTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel, task.MaxLevel,
                SlotChoosingLogic, SlotId, JackpotType);
        }
    }
}
