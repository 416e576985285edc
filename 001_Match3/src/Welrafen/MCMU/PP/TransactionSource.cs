/*
 * String labels naming where a transaction came from, kept as const fields so their values compile
 * into callers. Each value is a lowercase snake_case form of its field name, except that the air
 * balloon labels merge the two words into airballoon.
 */
namespace Welrafen.MCMU.PP
{
    public static class TransactionSource
    {
        /// <summary>
        /// Because these are const, changing a string means recompiling every assembly that reads
        /// it; callers receive the string itself, not the field name.
        /// </summary>
        public const string UNKNOWN = "unknown";
        public const string INITIAL = "initial";
        public const string MOAR = "moar";
        public const string BANK = "bank";
        public const string SUBSCRIPTION = "subscription";
        public const string STARTING_PACK = "starting_pack";
        public const string INBOX = "inbox";
        public const string ADVERT = "advert";

        public const string BOUGHT = "bought";

        public const string CHARGE = "charge";
        public const string SYNCHRO = "synchro";

        /// <summary>
        /// The match-3 labels share the match3_ prefix and end in start, trick or finish.
        /// </summary>
        public const string MATCH3_START = "match3_start";
        public const string MATCH3_TRICK = "match3_trick";
        public const string MATCH3_FINISH = "match3_finish";

        /// <summary>
        /// Field names say AIR_BALLOON but the strings say airballoon with no separator, so a text
        /// search using one spelling misses the other.
        /// </summary>
        public const string AIR_BALLOON_LEVEL = "airballoon_level";
        public const string AIR_BALLOON_RESET = "airballoon_reset";
        public const string AIR_BALLOON_REGULAR = "airballoon_regular";
        public const string AIR_BALLOON_PREMIUM = "airballoon_premium";
        
        public const string FORTUNE_WHEEL = "fortune_wheel";
        public const string HOUSE_REWARD = "house_reward";

        /// <summary>
        /// Every expedition label starts with expedition_, so a prefix test separates these sources
        /// from the rest.
        /// </summary>
        public const string EXPEDITION_TUTORIAL = "expedition_tutorial";
        public const string EXPEDITION_MOAR = "expedition_moar";
        public const string EXPEDITION_BANK = "expedition_bank";
        public const string EXPEDITION_DYNAMITE_BANK = "expedition_dynamite_bank";
        public const string EXPEDITION_ENERGY_BANK = "expedition_energy_bank";
        public const string EXPEDITION_ENERGY_RESTORE = "expedition_energy_restore";
        public const string EXPEDITION_DROP = "expedition_drop";
        public const string EXPEDITION_DROP_CHEST = "expedition_drop_chest";
        public const string EXPEDITION_DROP_DECORATION = "expedition_drop_decoration";
        public const string EXPEDITION_DROP_BUILDING = "expedition_drop_building";
        public const string EXPEDITION_QUEST = "expedition_quest";
        public const string EXPEDITION_CHEST = "expedition_chest";
        public const string EXPEDITION_BUILD = "expedition_build";
        public const string EXPEDITION_SPEND = "expedition_spend";
        
        public const string STORY = "story";

        /// <summary>
        /// Tournament labels share the tournament_ prefix and both end in _reward.
        /// </summary>
        public const string TOURNAMENT_INITIAL_REWARD = "tournament_initial_reward";
        public const string TOURNAMENT_COMPLETE_REWARD = "tournament_complete_reward";
        
        /// <summary>
        /// Migration labels share the migration_ prefix.
        /// </summary>
        public const string MIGRATION_FREE_COUNT = "migration_free_count";
        public const string MIGRATION_BOOSTERS = "migration_boosters";

        public const string HOTFIX_TUTORIAL = "hotfix_tutorial";

        public const string ADMIN = "admin";
    }
}
