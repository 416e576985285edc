/*
 * Game setting entry: a GameSettingId stored in JSON by enum name, with a string Value that must
 * be non-empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class GameSettingTemplate : GameDataTemplateBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly GameSettingId GameSettingId;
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
