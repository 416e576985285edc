/*
 * One entry of an event chain: a chain entry id read by SafeJsonConverterEnum, plus PostLoader and
 * HideLoader flags. No validation is done.
 */
using System;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    [Serializable]
    public class SelfOrderableEventChainEntry : GameDataTemplateBase
    {
        [Newtonsoft.Json.JsonConverter(typeof(SafeJsonConverterEnum<SelfOrderableEventChain.ChainEntryId>))]
        public SelfOrderableEventChain.ChainEntryId Entry; 
        public bool PostLoader;
        public bool HideLoader;
        
        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
