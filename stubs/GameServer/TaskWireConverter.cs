// Stand-in for the game server (it can't be had here): reads the quest tasks of the data file
// (declared as the client's TaskBaseDTO) into TaskWire, so their per-type fields are kept.
using System;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using Newtonsoft.Json;

namespace GameServer
{
    public class TaskWireConverter : JsonConverter
    {
        public override bool CanWrite { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TaskBaseDTO);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var task = new TaskWire();
            serializer.Populate(reader, task);
            return task;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
