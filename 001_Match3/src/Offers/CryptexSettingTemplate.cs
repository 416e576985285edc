/*
 * Game data template pairing a setting id, read from JSON as an enum name, with a string value
 * that is checked for being empty.
 */
using System;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Offers
{
	[Serializable]
    public class CryptexSettingTemplate : GameDataTemplateBase
	{
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly LoadableContent.CryptexGD.GameData.CryptexSettings SettingId;
        public readonly string Value;

        public override void ValidateSelf()
        {
            ValidateStringNotEmpty(Value);
        }

        /// <summary>
        /// No cross-template references are checked.
        /// </summary>
        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
