using Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs;
using Newtonsoft.Json;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    /// <summary>
    /// A task paired with its current progress, stored as a long.
    /// </summary>
    public class TaskProgressDTO
    {
        [JsonConverter(typeof(TaskBaseDTOConverter))]
        public TaskBaseDTO Task;
        public long Progress;
    }
}
