/*
 * Maps each content type string, as it appears in manifest entries, to the classes and folder name
 * that handle it. ContentManager creates data and models from DATA and MODELS through Activator,
 * and ContentLoader builds config paths from NAMES. A new type therefore needs a constant and a
 * row in each table, because a missing row throws KeyNotFoundException on lookup.
 */
using System;
using System.Collections.Generic;
using LoadableContent.Cryptex;
using LoadableContent.Puzzle.Logic;
using LoadableContent.RegularOffer;
using LoadableContent.Story;
using LoadableContent.Tournament;

namespace LoadableContent.Core.Manifest
{
    public static class LCConst
    {
        public const string LC = "loadable_content";

        public const string SE = "special_event"; 
        public const string TO = "tournament_offer"; 
        public const string CO = "cryptex_offer";
        public const string MP = "magic_pouch";
        public const string PE = "puzzle_event";
        public const string RO = "regular_offer";
        public const string CF = "confectum";
        public const string EE = "expedition";
        
        /// <summary>
        /// Only SE and TO have their own entry classes; every other type shares LoadableEntry.
        /// </summary>
        public static readonly Dictionary<string, Type> ENTRIES = new Dictionary<string, Type>()
        {
            { SE, typeof(Entries.EntrySE) },
            { TO, typeof(Entries.EntryTO) },
            { CO, typeof(Entries.LoadableEntry) },
            { MP, typeof(Entries.LoadableEntry) },
            { CF, typeof(Entries.LoadableEntry) },
            { PE, typeof(Entries.LoadableEntry) },
            { RO, typeof(Entries.LoadableEntry) },
            { EE, typeof(Entries.LoadableEntry) }
        };

        /// <summary>
        /// Each data class is created with a campaign id and a DistributionData.
        /// </summary>
        public static readonly Dictionary<string, Type> DATA = new Dictionary<string, Type>()
        {
            { SE, typeof(StoryStateData) },
            { TO, typeof(TOStateData) },
            { CO, typeof(CryptexStateData) },
            { MP, typeof(MagicPouch.MagicPouchData) },
            { CF, typeof(Confectum.ConfectumData) },
            { PE, typeof(PuzzleStateData) },
            { RO, typeof(RegularOfferData) },
            { EE, typeof(Expeditions.ExpeditionData) }
        };

        /// <summary>
        /// Each model class is created with the session, its data and the manifest entry.
        /// </summary>
        public static readonly Dictionary<string, Type> MODELS = new Dictionary<string, Type>()
        {
            { SE, typeof(StoryModel) },
            { TO, typeof(TournamentModel) },
            { CO, typeof(CryptexModel) },
            { MP, typeof(MagicPouch.MagicPouchModel) },
            { CF, typeof(Confectum.ConfectumModel) },
            { PE, typeof(PuzzleModel) },
            { RO, typeof(RegularOfferModel) },
            { EE, typeof(Expeditions.ExpeditionModel) }
        };
        
        /// <summary>
        /// These are the folder and file prefixes for config assets. For example, "Tournament"
        /// gives Assets/Events/Tournament/&lt;template&gt;/Configs/TournamentConfig.asset.
        /// </summary>
        public static readonly Dictionary<string, string> NAMES = new Dictionary<string, string>()
        {
            { SE, "Stories" },
            { TO, "Tournament" },
            { CO, "Cryptex" },
            { MP, "MagicPouch" },
            { CF, "Confectum" },
            { PE, "Puzzles" },
            { RO, "RegularOffer" },
            { EE, "Expedition" }
        };
    }
}
