/*
 * Setting entry made of an enum id stored by name and a string Value that must be non-empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class FortuneWheelSettingTemplate : GameDataTemplateBase
    {
        /// <summary>
        /// This Id hides the inherited string Id, so base-class error messages still print the
        /// inherited value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly FortuneWheelSettingId Id;
        public readonly string Value;

        public override void ValidateSelf()
        {
            ValidateStringNotEmpty(Value);
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
