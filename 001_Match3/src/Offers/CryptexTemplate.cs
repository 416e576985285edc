/*
 * Game data template for one cryptex entry: a type string, a chest kind, points and a reward list
 * read by a custom JSON converter. Neither validation hook checks anything.
 */
using System;
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Offers
{
    [Serializable]
    public class CryptexTemplate : GameDataTemplateBase
    {
		public string Type;
		
		/// <summary>
		/// Chest is read from JSON by enum name, not by number.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public CryptexChestType Chest;
		
		public int Points;

        [JsonConverter(typeof(JsonCustomConverterRewards))]
        public List<Reward> Rewards;

        
        public CryptexTemplate(string id) : base(id)
        {
        }

        public CryptexTemplate()
        {
        }

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
