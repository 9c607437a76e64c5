/*
 * Collect-hourly-rewards task; unlike the other task DTOs it is internal. Conversion copies
 * target, difficulty, description and level range from the base TaskBase into a
 * CollectHourlyRewardsTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
    class CollectHourlyRewardsTaskDTO : TaskBaseDTO
    {
        public CollectHourlyRewardsTaskDTO()
        {
        }

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new CollectHourlyRewardsTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel,
                task.MaxLevel);
        }
    }
}
