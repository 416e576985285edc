/*
 * Game-data template that pairs a CrossPromoSettingsId with a string Value.
 */
using Newtonsoft.Json;

namespace Welrafen.MCMU.GD
{
    public class CrossPromoSettingsTemplates : GameDataTemplateBase
    {
        
        /// <summary>
        /// StringEnumConverter lets the JSON give the id as the enum member's name rather than its
        /// number.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public readonly CrossPromoSettingsId CrossPromoSettingsId;
        
        public readonly string Value;
        public override void ValidateSelf()
        {
            // Validation rejects an empty Value; the id itself is not checked here.
            ValidateStringNotEmpty(Value);
        }

        public override void ValidateReferences(GameData gameData)
        {
            
        }
    }
}
