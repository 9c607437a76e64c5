/*
 * Win-from-spin task. Conversion adds the target spin reward type after the base TaskBase values
 * to build a WinFromSpinTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs {
    public class WinFromSpinTaskDTO : TaskBaseDTO {
        public WinFromSpinTaskDTO() {
        }

        public SpinRewardType TargetSpinRewardType;

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new WinFromSpinTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel, task.MaxLevel,
                TargetSpinRewardType);
        }
    }
}
