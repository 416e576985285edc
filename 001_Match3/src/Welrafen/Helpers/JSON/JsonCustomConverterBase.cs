/*
 * Converts a value of type T to and from a single JSON string token, and each subclass supplies
 * only the string parsing in Deserialize. Writing uses the value's ToString. Reading accepts only
 * null or string tokens, so every subclass shares the same null handling and error wrapping.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;

namespace Welrafen.Helpers.JSON
{
    public abstract class JsonCustomConverterBase<T> : JsonConverter
    {
        /// <summary>
        /// Receives the raw text of a string token. Any exception thrown here is rethrown by
        /// ReadJson as a serialization error naming T and the offending value, with the original
        /// exception passed along.
        /// </summary>
        protected abstract T Deserialize(string textObj);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // A non-null value of another type is rejected rather than written through its
            // ToString.
            if (value is T == false)
                throw new JsonSerializationException("Expected " + typeof(T) + " object value");
            
            writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            
            if (reader.TokenType != JsonToken.String)
                throw JsonErrors.SerializationException(reader, "Unexpected token or value when parsing. Token: {0}, Value: {1}".FormatWith(global::System.Globalization.CultureInfo.InvariantCulture, reader.TokenType, reader.Value));

            try
            {
                return Deserialize((string)reader.Value);
            }
            catch (Exception ex)
            {
                throw JsonErrors.SerializationException(reader, "Error parsing " + typeof(T) + " string: {0}".FormatWith(global::System.Globalization.CultureInfo.InvariantCulture, reader.Value), ex);
            }
        }

        public override bool CanConvert(Type objectType)
        {
            // Only an exact type match is accepted, so a subclass of T is not picked up by this
            // converter.
            return objectType == typeof(T);
        }
    }
}
