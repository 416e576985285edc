/*
 * Sends Confectum analytics rows through a StatSessionWrapper. There is one method per event kind:
 * extra turns, level start, win and loss. Each builds a string dictionary of event, tier and level
 * fields and writes it to a table named by prefix plus suffix. Every value is converted to a
 * string before sending.
 */
using System.Collections.Generic;
using Analytics;

namespace LoadableContent.Confectum
{
    public class ConfectumTracker
    {
        /// <summary>
        /// Table names are formed as prefix + suffix, giving e.g. "confectum_start" or
        /// "confectum_extras".
        /// </summary>
        private const string TABLE_PREFIX = "confectum_";
        private const string TABLE_EXTRAS = "extras";
        private const string TABLE_START = "start";
        private const string TABLE_WIN = "win";
        private const string TABLE_LOSS = "loss";

        /// <summary>
        /// May be null. Every call uses ?., so with no session nothing is built or sent.
        /// </summary>
        private readonly StatSessionWrapper _bgs;

        public ConfectumTracker(StatSessionWrapper bgs)
        {
            _bgs = bgs;
        }
        
        /// <summary>
        /// Adds purchase details to the common level fields: amount, price, bought and advert
        /// counts. A null or empty source is recorded as "unknown".
        /// </summary>
        public void TrackExtraTurns(ConfectumModel model, global::Match3.Match3ContextBase context, int amount, int boughtTimes, int advertTimes, int price, string source)
        {
            var levelStructure = context.LevelStructure;
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                { "user_fk", "$userID$" },
                { "source", string.IsNullOrEmpty(source) ? "unknown" : source },
                { "amount", amount.ToString() },
                { "price", price.ToString() },
                { "times_bought", boughtTimes.ToString() },
                { "times_advert", advertTimes.ToString() },
                { "event_id", model.ID },
                { "tier", model.Tier.ToString() },
                { "game_id", context.GameID.ToString() },
                { "level_id", levelStructure.GetLevelInd().ToString() },
                { "group_id", levelStructure.GetGroupId() },
                { "version", levelStructure.GetVersion().ToString() }
            }, TABLE_PREFIX + TABLE_EXTRAS);
        }

        /// <summary>
        /// Called from OnLevelStart after the model took the stored tier, so tier is the tier the
        /// level is played at.
        /// </summary>
        public void TrackStart(ConfectumModel model, global::Match3.Match3ContextBase context)
        {
            var levelStructure = context.LevelStructure;
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                { "user_fk", "$userID$" },
                { "event_id", model.ID },
                { "tier", model.Tier.ToString() },
                { "game_id", context.GameID.ToString() },
                { "level_id", levelStructure.GetLevelInd().ToString() },
                { "group_id", levelStructure.GetGroupId() },
                { "version", levelStructure.GetVersion().ToString() }
            }, TABLE_PREFIX + TABLE_START);
        }

        /// <summary>
        /// Called after OnLevelWin has raised Tier, so the logged tier is the new, capped tier.
        /// </summary>
        public void TrackWin(ConfectumModel model, global::Match3.Match3ContextBase context)
        {
            var levelStructure = context.LevelStructure;
            
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                { "user_fk", "$userID$" },
                { "event_id", model.ID },
                { "tier", model.Tier.ToString() },
                { "game_id", context.GameID.ToString() },
                { "level_id", levelStructure.GetLevelInd().ToString() },
                { "group_id", levelStructure.GetGroupId() },
                { "version", levelStructure.GetVersion().ToString() }
            }, TABLE_PREFIX + TABLE_WIN);
        }

        /// <summary>
        /// Called after OnLevelLoss reset Tier to 0, so this row always logs tier 0.
        /// </summary>
        public void TrackLoss(ConfectumModel model, global::Match3.Match3ContextBase context)
        {
            var levelStructure = context.LevelStructure;
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                { "user_fk", "$userID$" },
                { "event_id", model.ID },
                { "tier", model.Tier.ToString() },
                { "game_id", context.GameID.ToString() },
                { "level_id", levelStructure.GetLevelInd().ToString() },
                { "group_id", levelStructure.GetGroupId() },
                { "version", levelStructure.GetVersion().ToString() }
            }, TABLE_PREFIX + TABLE_LOSS);
        }
    }
}
