/*
 * Setting entry that pairs an AirBalloonSettingId, stored in JSON by enum name, with a string
 * Value that must be non-empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class AirBalloonSettingTemplate : GameDataTemplateBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly AirBalloonSettingId AirBalloonSettingId;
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
