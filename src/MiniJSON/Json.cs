using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRAVETIA.MiniJSON
{
    /// <summary>
    /// Reads and writes JSON as plain dictionaries, lists, strings, numbers and booleans.
    /// </summary>
    public static class Json
    {
        private static readonly JsonSerializerSettings readSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };

        /// <summary>
        /// Parses JSON text into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.
        /// </summary>
        /// <param name="json">JSON text</param>
        /// <returns>the value, or null when the text is not JSON</returns>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                return ToPlain(JsonConvert.DeserializeObject<JToken>(json, readSettings));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a value as JSON text.
        /// </summary>
        /// <param name="obj">value to write</param>
        /// <param name="humanReadable">whether to indent the text</param>
        /// <returns>JSON text</returns>
        public static string Serialize(object obj, bool humanReadable = false)
        {
            return JsonConvert.SerializeObject(obj, humanReadable ? Formatting.Indented : Formatting.None);
        }

        private static object ToPlain(JToken token)
        {
            switch (token?.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    var value = ((JValue)token).Value;
                    return value is long ? value : (object)token.Value<double>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                case null:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
