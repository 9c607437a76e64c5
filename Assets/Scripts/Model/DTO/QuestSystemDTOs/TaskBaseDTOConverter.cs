/*
 * ReadJson buffers each task object, reads its TaskType and creates the matching empty DTO through
 * CreateTaskDTO. It then fills that DTO from the buffered copy with the same serializer, so the
 * serializer's settings apply to the fields too. Writing is left to the default serializer.
 */
using System;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    /// <summary>
    /// Reads a task object as the DTO class of its "TaskType" value (a name or a number), so that
    /// each task converts to its own task class. SlotExtraUtils.JsonDeserializer passes it in its
    /// settings; it takes only members declared as TaskBaseDTO (TaskProgressDTO.Task).
    /// </summary>
    public class TaskBaseDTOConverter : JsonConverter
    {
        public override bool CanWrite
        {
            // False, so the serializer writes task DTOs itself and WriteJson is never called.
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            // An exact match, so a member typed as a concrete DTO such as SpinTaskDTO is read
            // without this converter.
            return objectType == typeof(TaskBaseDTO);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // Loading the whole object first lets TaskType be found wherever it stands, even after
            // the other fields.
            var taskObject = JObject.Load(reader);
            // The object must carry TaskType. ToObject with the caller's serializer reads it under
            // that serializer's settings.
            var task = CreateTaskDTO(taskObject["TaskType"].ToObject<TaskType>(serializer));

            using (var taskReader = taskObject.CreateReader())
            {
                serializer.Populate(taskReader, task);
            }

            return task;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private static TaskBaseDTO CreateTaskDTO(TaskType taskType)
        {
            switch (taskType)
            {
                case TaskType.Spin:
                    return new SpinTaskDTO();
                case TaskType.WinFromSpin:
                    return new WinFromSpinTaskDTO();
                case TaskType.WinJackpot:
                    return new WinJackpotTaskDTO();
                case TaskType.EarnCoins:
                    return new EarnCoinsTaskDTO();
                case TaskType.SpendCoins:
                    return new SpendCoinsTaskDTO();
                case TaskType.CollectHourlyRewards:
                    return new CollectHourlyRewardsTaskDTO();
                case TaskType.UnlockSlot:
                    return new UnlockSlotTaskDTO();
                case TaskType.ReachLevel:
                    return new ReachLevelTaskDTO();
                case TaskType.Gamble:
                    return new GambleTaskDTO();
            }

            // An undefined number, say 99, reaches here and fails with "Unknown task type: 99".
            throw new JsonSerializationException("Unknown task type: " + taskType);
        }
    }
}
