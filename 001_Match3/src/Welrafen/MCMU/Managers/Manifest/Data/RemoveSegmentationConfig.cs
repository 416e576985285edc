/*
 * Newtonsoft-mapped config structs; each attribute ties a snake_case JSON key to a field.
 * RemoveSegmentationConfig nests RegularOfferConfig and SegmentationConfig, and two intervals use
 * AudienceData.
 */
using Welrafen.MCMU.GD;
using Newtonsoft.Json;

namespace Welrafen.MCMU.Managers.Manifest.Data
{
    public struct RemoveSegmentationConfig
    {
        [JsonProperty("time_mode"       )] public readonly string         TimeMode;
        [JsonProperty("saviour_mode"    )] public readonly string         SaviorMode;
        [JsonProperty("ro_settings"     )] public readonly RegularOfferConfig RoSettings;        
        [JsonProperty("segmentation"    )] public readonly SegmentationConfig Segmentation;
        /// <summary>
        /// The JSON key evaluation_interval maps to the field EvulationInterval. The field can be
        /// renamed, but the key must stay as it is.
        /// </summary>
        [JsonProperty("evaluation_interval")] public readonly AudienceData EvulationInterval;
            
    }
    
    public struct RegularOfferConfig
    {
        [JsonProperty("last_chance_interval")] public readonly int LastChanceInterval;
        [JsonProperty("last_chance_duration")] public readonly int LastChanceDuration;
    }
    
    public struct SegmentationConfig
    {
        /// <summary>
        /// The JSON key conversion_interval fills SegmentationInterval.
        /// </summary>
        [JsonProperty("conversion_interval")] public readonly AudienceData SegmentationInterval;
    }
}
