/*
 * Shop offer made of a type, rewards and a price. ValidateSelf requires Rewards and Price to be
 * set. ValidateReferences then checks each Item reward, checks the price's item, and rejects a
 * price count below 1.
 */
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class ShopOfferTemplate : GameDataTemplateBase
    {
        [JsonConverter(typeof(StringEnumConverter))] 
        public readonly ShopOfferType Type;
        [JsonConverter(typeof(JsonCustomConverterRewards))]
        public readonly List<Reward> Rewards = new List<Reward>();
        [JsonConverter(typeof(JsonCustomConverterPrice))]
        public readonly Price Price;
        
        public override void ValidateSelf()
        {
            ValidateNotNull(Rewards);
            ValidateNotNull(Price);
        }

        public override void ValidateReferences(GameData gameData)
        {
            foreach (Reward reward in Rewards)
            {
                ValidateRewardIsValid(gameData,reward);
            }

            ValidatePriceIsValid(gameData, Price);
        }
    }
}
