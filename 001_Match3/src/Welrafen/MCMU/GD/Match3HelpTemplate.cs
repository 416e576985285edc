/*
 * Help entry for a match-3 mechanic, with a priority, a recommended level number and a mechanic
 * id. It performs no validation.
 */
using System.Collections.Generic;
using Match3;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class Match3HelpTemplate : GameDataTemplateBase
    {
        /// <summary>
        /// Maps eight level task types to a Match3HelpType. Task types missing from this map have
        /// no entry, and reading one through the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<LevelTaskType, Match3HelpType> HelpByLevelTask = new Dictionary<LevelTaskType, Match3HelpType>
        {
            {LevelTaskType.REMOVE_GUM, Match3HelpType.Gum},
            {LevelTaskType.REMOVE_ARROW, Match3HelpType.Ice_Cream},
            {LevelTaskType.LOWER_INGRIDIENT, Match3HelpType.Lower_Ingredient},
            {LevelTaskType.SPREAD_JAM, Match3HelpType.Jam},
            {LevelTaskType.REMOVE_GOLDBAR, Match3HelpType.Ice}, 
            {LevelTaskType.RELEASE_INGRIDIENT, Match3HelpType.Honey_Cat},
            {LevelTaskType.RELEASE_GUMJAR, Match3HelpType.Firefly},
            {LevelTaskType.RELEASE_DONUTS, Match3HelpType.DonutsBox}
        };
        
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly Match3HelpType Match3HelpType;
        public readonly int Priority;
        public readonly int RecommendedLevelNum;
        public string MechanicId;

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
