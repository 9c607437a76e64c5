/*
 * Pairs one task definition with its current progress value.
 */
using Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class TaskProgressDTO
    {
        public TaskBaseDTO Task;
        public long Progress;
    }
}
