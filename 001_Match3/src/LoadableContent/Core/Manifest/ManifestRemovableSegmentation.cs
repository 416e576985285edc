/*
 * JSON-mapped structs that nest into one removable-segmentation config, holding two mode strings,
 * regular-offer interval settings, a segmentation block and an evaluation interval.
 */
using LoadableContent.RegularOffer;
using Newtonsoft.Json;

namespace LoadableContent.Core.Manifest
{
    public struct SegmentationConfig
    {
        [JsonProperty("conversion_interval")]
        public readonly AudienceData SegmentationInterval;
    }

    public struct RegularOfferIntervals
    {
        [JsonProperty("last_chance_interval")]
        public readonly int LastChanceInterval;

        [JsonProperty("last_chance_duration")]
        public readonly int LastChanceDuration;
    }
    
    public struct RemoveSegmentationConfig
    {
        [JsonProperty("time_mode")]
        public readonly string TimeMode;
        
        /// <summary>
        /// The JSON key is saviour_mode while the field is spelled SaviorMode; Newtonsoft binds by
        /// the attribute's name, so the spelling difference is harmless.
        /// </summary>
        [JsonProperty("saviour_mode")]
        public readonly string SaviorMode;
        
        [JsonProperty("ro_settings")]
        public readonly RegularOfferIntervals RoSettings;

        [JsonProperty("segmentation")]
        public readonly SegmentationConfig Segmentation;

        /// <summary>
        /// Likewise the key evaluation_interval feeds a field spelled EvulationInterval, so search
        /// by the JSON key when tracing this value.
        /// </summary>
        [JsonProperty("evaluation_interval")]
        public readonly AudienceData EvulationInterval;
    }
}
