/*
 * Sends pouch analytics rows through the stat session. Each row is a string dictionary holding the
 * event, tier, pack and level identity, written to a table named by the prefix plus "extras" or
 * "reward". A null session makes both methods do nothing.
 */
using System.Collections.Generic;
using LoadableContent.Puzzle.Logic;
using Match3;
using UI;
using LoadableContent.Core;
using Analytics;
using LoadableContent.Cryptex;

namespace LoadableContent.MagicPouch
{
    public class MagicPouchTracker
    {
        private const string TABLE_PREFIX = "magic_pouch_";
        private const string TABLE_EXTRAS = "extras";
        private const string TABLE_REWARD = "reward";

        private readonly StatSessionWrapper _bgs;
        
        public MagicPouchTracker(StatSessionWrapper bgs)
        {
            _bgs = bgs;
        }
        
        /// <summary>
        /// Logs extra turns bought or taken during a level. An empty or null source is recorded as
        /// "unknown". The tier is logged one lower than the model's value, while TrackRewards logs
        /// it unchanged.
        /// </summary>
        public void TrackExtraTurns(MagicPouchModel model, Match3ContextBase context, int amount,
            int boughtTimes, int advertTimes, int price, string source)
        {
            var level = context.LevelStructure;
            
            // The field values are formatted as they are at call time, so the caller's timing
            // decides which tier and pack get recorded.
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                { "user_fk", "$userID$" },
                { "source", string.IsNullOrEmpty(source) ? "unknown" : source },
                { "amount", amount.ToString() },
                { "price", price.ToString() },
                { "times_bought", boughtTimes.ToString() },
                { "times_advert", advertTimes.ToString() },
                { "event_id", model.ID },
                { "kind", model.Kind.ToString() },
                { "tier", (model.Tier - 1).ToString() },
                { "pack", model.Pack.ToString() },
                { "game_id", context.GameID.ToString() },
                { "level_id", level.GetLevelInd().ToString() },
                { "group_id", level.GetGroupId() },
                { "version", level.GetVersion().ToString() }
            }, TABLE_PREFIX + TABLE_EXTRAS);
        }
        
        /// <summary>
        /// Called by the model right after a win stores rewards, so tier and pack describe the
        /// pouch that paid out.
        /// </summary>
        public void TrackRewards(MagicPouchModel model, Match3ContextBase context)
        {
            var level = context.LevelStructure;
            
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                { "user_fk", "$userID$" },
                { "event_id", model.ID },
                { "kind", model.Kind.ToString() },
                { "tier", model.Tier.ToString() },
                { "pack", model.Pack.ToString() },
                { "game_id", context.GameID.ToString() },
                { "level_id", level.GetLevelInd().ToString() },
                { "group_id", level.GetGroupId() },
                { "version", level.GetVersion().ToString() }
            }, TABLE_PREFIX + TABLE_REWARD);
        }
    }
}
