// Stand-in for the game server (it can't be had here): one answer, a status and a JSON body,
// written with the reader the client uses for that reply.
using LitJson;
using Newtonsoft.Json;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public class Reply
    {
        public Reply(int status, string body)
        {
            Status = status;
            Body = body;
        }

        public int Status { get; private set; }

        public string Body { get; private set; }

        /// <summary>
        /// For replies the client reads with LitJson's JsonMapper.
        /// </summary>
        public static Reply Lit(object dto, int status = 200)
        {
            return new Reply(status, JsonMapper.ToJson(dto));
        }

        /// <summary>
        /// For replies the client reads with Newtonsoft (the user data and the quest chain
        /// refreshes). UTC dates carry a Z; DateTime.MinValue goes out without one.
        /// </summary>
        public static Reply Newton(object dto, int status = 200)
        {
            return new Reply(status, JsonConvert.SerializeObject(dto));
        }

        public static Reply Ok()
        {
            return Error(200, ErrorCodes.Done);
        }

        public static Reply Error(int status, ErrorCodes code)
        {
            return new Reply(status, "{\"ServerReturnCode\":" + (int)code + "}");
        }
    }
}
