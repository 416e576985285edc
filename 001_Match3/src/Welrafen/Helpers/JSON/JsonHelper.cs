/*
 * Wraps Json.NET with one shared settings object, so every conversion here uses field-based
 * contracts, writes type names only where the runtime type differs from the declared one, formats
 * dates as ISO in UTC and skips null members.
 */
using Newtonsoft.Json;

namespace Welrafen.Helpers.JSON
{
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new CustomFieldResolver()
        };

        public static bool IsValidJsonObjectData(string data)
        {
            // Only the first and last characters are checked, so "{abc}" passes though it is not
            // JSON, while " {}" with a leading space fails.
            return !string.IsNullOrEmpty(data) && ((data.StartsWith("{") && data[data.Length - 1] == '}') ||
                (data.StartsWith("[") && data[data.Length - 1] == ']'));
        }

        public static T Deserialize<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static string SerializeToString<T>(this T obj, Formatting formatting = Formatting.None) where T : class
        {
            return JsonConvert.SerializeObject(obj, formatting, Settings);
        }
    }
}
