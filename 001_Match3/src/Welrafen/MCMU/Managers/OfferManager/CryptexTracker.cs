/*
 * Writes cryptex analytics rows through StatSessionWrapper.CreateExtended. Each call builds one
 * dictionary of column values and names the target table by joining the "cryptex_" prefix with a
 * suffix. The popup and level rows share the cryptex id and points columns, and the level row adds
 * level fields. If no session wrapper was supplied, the null-conditional call skips every method,
 * including building the dictionary.
 */
using System.Collections.Generic;
using Welrafen.Bugaga;
using LoadableContent.CryptexGD;
using Match3;

namespace Welrafen.MCMU.Managers.OfferManager
{
    public class CryptexTracker
    {
        /// <summary>
        /// The prefix joined with each suffix gives the table names "cryptex_popup",
        /// "cryptex_level" and "cryptex_reward".
        /// </summary>
        private const string TablePrefix = "cryptex_";
        private const string TablePopup = "popup";
        private const string TableLevel = "level";
        private const string TableReward = "reward";

        /// <summary>
        /// May be null; every Track method then does nothing, and its arguments are never
        /// evaluated.
        /// </summary>
        private readonly StatSessionWrapper _bgs;

        public CryptexTracker(StatSessionWrapper bgs)
        {
            _bgs = bgs;
        }

        public void TrackPopupAction(CryptexModel model, string action)
        {
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                {"user_fk", "$userID$"},
                {"cryptex", model.ID},
                {"number", model.Points.ToString()},
                {"action", action}
            }, TablePrefix + TablePopup);
        }

        /// <summary>
        /// When _bgs is set, match3Context and its LevelStructure must be non-null, because the
        /// level id, version and context type are read from them.
        /// </summary>
        public void TrackLevelAction(CryptexModel model, string action, Match3ContextBase match3Context)
        {
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                {"user_fk", "$userID$"},
                {"cryptex", model.ID},
                {"number", model.Points.ToString()},
                {"action", action},
                {"level_id", match3Context.LevelStructure.Id.ToString()},
                {"version", match3Context.LevelStructure.GetVersion().ToString()},
                {"group_id", match3Context.LevelStructure.Match3ContextType.ToString()}
            }, TablePrefix + TableLevel);
        }

        public void TrackRewardAction(CryptexModel model, string reward)
        {
            // The reward column is keyed by TableReward, so the column and the table suffix share
            // the same "reward" text.
            _bgs?.CreateExtended(new Dictionary<string, string>
            {
                {"user_fk", "$userID$"},
                {"cryptex", model.ID},
                {TableReward, reward}
            }, TablePrefix + TableReward);
        }
    }
}
