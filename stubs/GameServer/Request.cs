// Stand-in for the game server (it can't be had here): one request as the client sends it, form
// fields or a JSON body, with the player's id from the userId header.
using System;
using System.Collections.Generic;
using System.Net;
using LitJson;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Request
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public Request(string path, string userId, string contentType, string body, string query)
        {
            Path = path;
            UserId = userId;
            Body = body ?? string.Empty;
            ReadForm(query != null && query.StartsWith("?") ? query.Substring(1) : query);

            var trimmed = Body.TrimStart();
            if ((contentType != null && contentType.Contains("json")) || trimmed.StartsWith("{"))
            {
                if (trimmed.StartsWith("{"))
                {
                    foreach (var property in JObject.Parse(Body).Properties())
                        if (property.Value.Type != JTokenType.Object && property.Value.Type != JTokenType.Array)
                            _fields[property.Name] = property.Value.Type == JTokenType.Null ? null : property.Value.ToString();
                }
            }
            else
            {
                ReadForm(Body);
            }
        }

        public string Path { get; private set; }

        public string UserId { get; private set; }

        public string Body { get; private set; }

        /// <summary>
        /// A form field or a top-level JSON value as text, or null when absent.
        /// </summary>
        public string Field(string name)
        {
            string value;
            return _fields.TryGetValue(name, out value) ? value : null;
        }

        public int IntField(string name, int fallback)
        {
            int value;
            return int.TryParse(Field(name), out value) ? value : fallback;
        }

        /// <summary>
        /// Reads the JSON body the way the client wrote it (LitJson).
        /// </summary>
        public T Json<T>()
        {
            return JsonMapper.ToObject<T>(string.IsNullOrWhiteSpace(Body) ? "{}" : Body);
        }

        private void ReadForm(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                var eq = pair.IndexOf('=');
                var key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                var value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                _fields[key] = value;
            }
        }
    }
}
