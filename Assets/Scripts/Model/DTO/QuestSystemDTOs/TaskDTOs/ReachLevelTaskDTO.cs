/*
 * Reach-level task with no extra fields. Conversion copies target, difficulty, description and
 * level range from the base TaskBase into a ReachLevelTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
    public class ReachLevelTaskDTO : TaskBaseDTO
    {
        public ReachLevelTaskDTO()
        {
        }

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new ReachLevelTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel,
                task.MaxLevel);
        }
    }
}
