// Stand-in for the JSON helpers Unity IAP carries (UnityEngine.Purchasing.MiniJson and the string extension
// HashtableFromJson of UnityEngine.Purchasing.MiniJSON): JSON text is parsed with Newtonsoft.Json into the shapes
// MiniJSON gives: objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, other
// numbers as double, strings, bools and null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        internal static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties()) dict[property.Name] = ToPlain(property.Value);
                    return dict;
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.Value<string>();
            }
        }
    }
}

namespace UnityEngine.Purchasing.MiniJSON
{
    public static class MiniJsonExtensions
    {
        public static Dictionary<string, object> HashtableFromJson(this string json) => MiniJson.JsonDecode(json) as Dictionary<string, object>;
    }
}
