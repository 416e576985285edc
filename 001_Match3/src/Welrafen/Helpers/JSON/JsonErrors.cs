using System;
using Newtonsoft.Json;

namespace Welrafen.Helpers.JSON
{
    /// <summary>
    /// Formatting of messages and reader-positioned serialization errors for the converters
    /// (Newtonsoft keeps its own FormatWith and JsonSerializationException.Create internal).
    /// </summary>
    public static class JsonErrors
    {
        public static string FormatWith(this string format, IFormatProvider provider, params object[] args)
        {
            return string.Format(provider, format, args);
        }

        public static JsonSerializationException SerializationException(JsonReader reader, string message, Exception ex = null)
        {
            var lineInfo = reader as IJsonLineInfo;
            var hasLine = lineInfo != null && lineInfo.HasLineInfo();
            var line = hasLine ? lineInfo.LineNumber : 0;
            var position = hasLine ? lineInfo.LinePosition : 0;
            var fullMessage = message + " Path '" + reader.Path + "'" + (hasLine ? ", line " + line + ", position " + position : "") + ".";
            return new JsonSerializationException(fullMessage, reader.Path, line, position, ex);
        }
    }
}
