/*
 * Sends Cryptex analytics rows through the stats session into three tables: "cryptex_popup",
 * "cryptex_level" and "cryptex_reward". Each row carries the literal user key string and the event
 * ID. Popup and level rows also record the current points, and level rows add the level index,
 * version and context type. If the session is null, nothing is sent.
 */
using Analytics;
using Match3;
using System.Collections.Generic;

namespace LoadableContent.Cryptex
{
    public class CryptexTracker
    {
        const string TablePrefix = "cryptex_";
        const string TablePopup = "popup";
        const string TableLevel = "level";
        const string TableReward = "reward";

        readonly StatSessionWrapper _bgs;

        public CryptexTracker(StatSessionWrapper bgs)
        {
            _bgs = bgs;
        }

        public void TrackPopupAction(CryptexModel model, string action)
        {
            _bgs?.CreateExtended(new Dictionary<string, string>()
            {
                ["user_fk"] = "$userID$",
                ["cryptex"] = model.ID,
                ["number"] = model.Points.ToString(),
                ["action"] = action
            }, $"{TablePrefix}{TablePopup}");
        }

        public void TrackLevelAction(CryptexModel model, string action, Match3ContextBase match3Context)
        {
            _bgs?.CreateExtended(new Dictionary<string, string>()
            {
                ["user_fk"] = "$userID$",
                ["cryptex"] = model.ID,
                ["number"] = model.Points.ToString(),
                ["action"] = action,
                ["level_id"] = match3Context.LevelStructure.GetLevelInd().ToString(),
                ["version"] = match3Context.LevelStructure.GetVersion().ToString(),
                ["group_id"] = match3Context.LevelStructure.Match3ContextType.ToString(),
            }, $"{TablePrefix}{TableLevel}");
        }

        /// <summary>
        /// The reward label is stored under the "reward" column, for example "reward_2" after the
        /// second claim.
        /// </summary>
        public void TrackRewardAction(CryptexModel model, string reward)
        {
            _bgs?.CreateExtended(new Dictionary<string, string>()
            {
                ["user_fk"] = "$userID$",
                ["cryptex"] = model.ID,
                [TableReward] = reward,
            }, $"{TablePrefix}{TableReward}");
        }
    }
}
