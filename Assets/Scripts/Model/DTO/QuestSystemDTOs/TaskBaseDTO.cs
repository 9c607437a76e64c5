/*
 * Base wire form of a quest task. Each subclass's conversion first calls the one here, then copies
 * its values into its own task type.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class TaskBaseDTO
    {
        public TaskBaseDTO()
        {
        }

        public TaskType TaskType { get; set; }
        public int TargetValue { get; set; }
        public TaskDifficulty Difficulty { get; set; }
        public int MinLevel { get; set; }
        public int MaxLevel { get; set; }

        public virtual TaskBase ConvertToTaskBaseObject()
        {
            // Description is always the fixed text "desc"; TaskType is not passed on.
            return new TaskBase(TargetValue, Difficulty,"desc", MinLevel, MaxLevel);
        }
    }
}
