/*
 * Gamble task with no extra fields, so conversion only rewraps the base TaskBase values in a
 * GambleTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
    public class GambleTaskDTO : TaskBaseDTO
    {
        public GambleTaskDTO()
        {
        }

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new GambleTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel, task.MaxLevel);
        }
    }
}
