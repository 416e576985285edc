/*
 * Bank offer entry that links a title and an offer type to an in-app product template id. That id
 * must be non-empty and must name an existing in-app product in GameData.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class BundleBankTemplate : GameDataTemplateBase
    {
        /// <summary>
        /// Mutable flag, false by default; neither validation step reads it.
        /// </summary>
        public bool Active = false;
        
        public readonly string Title;
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly BankOfferType OfferType;
        public readonly string InAppProductTemplate;
        
        public override void ValidateSelf()
        {
            ValidateStringNotEmpty(InAppProductTemplate);
        }

        public override void ValidateReferences(GameData gameData)
        {
            ValidateInAppProductExists(gameData,InAppProductTemplate);
        }
    }
}
