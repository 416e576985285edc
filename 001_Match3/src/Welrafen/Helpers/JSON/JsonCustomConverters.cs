/*
 * Concrete converters for game-data fields that are stored as one JSON string. They cover enums,
 * newline-separated enum lists, and requirement, price and reward lists; the last group is handed
 * to GameDataDeserializeHelper. StringArrayConverter stands apart: it writes a string array as one
 * newline-joined string and splits it back on read.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
using UnityEngine;

namespace Welrafen.Helpers.JSON
{
    public class SafeJsonConverterEnum<T> : JsonCustomConverterBase<T> where T : struct, IConvertible
    {
        protected override T Deserialize(string textObj)
        {
            T myEnum = default;
            // When the name does not parse, TryParse leaves default(T). The field then gets the
            // enum's zero value plus a warning instead of failing the whole read.
            if (!Enum.TryParse(textObj, out myEnum))
            {
                Debug.LogWarning($"Failed to parse {textObj} to {typeof(T).Name}");
            }

            return myEnum;
        }
    }
    
    public class JsonCustomConverterListEnum<T> : JsonCustomConverterBase<List<T>> where T : struct, IConvertible
    {
        protected override List<T> Deserialize(string text)
        {
            var enums = new List<T>();
            // The text holds one enum name per line. Each piece the split yields goes through
            // CommonUtils.GetEnumFromString and is added in the same order as the lines.
            var div = CommonUtils.Split(text, "\n");
            foreach (var texte in div)
            {
                var valueEnum = CommonUtils.GetEnumFromString<T>(texte);
                enums.Add(valueEnum);
            }

            return enums;
        }
    }
    
    public class JsonCustomConverterOfferRequirements : JsonCustomConverterBase<List<IGDRequirement>>
    {
        protected override List<IGDRequirement> Deserialize(string textObj)
        {
            return GameDataDeserializeHelper.DeserializeToListGDRequirements(textObj);
        }
    }
    
    public class JsonCustomConverterPrice : JsonCustomConverterBase<Price>
    {
        protected override Price Deserialize(string textObj)
        {
            return GameDataDeserializeHelper.DeserializeToPrice(textObj);
        }
    }
    
    public class JsonCustomConverterListPrice : JsonCustomConverterBase<List<Price>>
    {
        protected override List<Price> Deserialize(string textObj)
        {
            return GameDataDeserializeHelper.DeserializeToListPrice(textObj);
        }
    }
    
    public class JsonCustomConverterRewards : JsonCustomConverterBase<List<Reward>>
    {
        protected override List<Reward> Deserialize(string textObj)
        {
            return GameDataDeserializeHelper.DeserializeToListReward(textObj);
        }
    }
    
    public class JsonCustomConverterRewardsPackLists : JsonCustomConverterBase<List<RewardsPack>>
    {
        protected override List<RewardsPack> Deserialize(string textObj)
        {
            return GameDataDeserializeHelper.DeserializeToListRewardsPack(textObj);
        }
    }

    public class StringArrayConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // Example: ["a", "b"] is written as "a\nb", and ReadJson splits that back into ["a",
            // "b"].
            writer.WriteValue(string.Join("\n", (string[])value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // The token's value is taken as text whatever its token type, then split at each
            // newline character.
            string _str = reader.Value.ToString();
            return _str.Split('\n');
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(string[]) == objectType;
        }
    }
}
