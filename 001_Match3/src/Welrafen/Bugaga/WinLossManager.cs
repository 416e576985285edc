/*
 * Logs level starts, wins and losses as rows in three extended tables. Every row begins with
 * shared keys from GetCommonKey: the user placeholder, level numbers, version, current lives, ruby
 * count and group. OnConsumableChange counts trick purchases and uses, OnGameStarted resets those
 * counts, and the win or loss handler writes them together with the level results, so the counts
 * cover the level just played.
 */
using System.Collections.Generic;
using Welrafen.Psama;
using Welrafen.Story;
using Welrafen.Utils;
using Welrafen.Utils.Flows;
using Match3;
using Match3.Match3Game;
using Match3.Match3Game.interfaces;
using Match3.Match3Game.Task;
using Utils;

namespace Welrafen.Bugaga
{
    public class WinLossManager
    {
        private const string LEVELS_STARTED_TABLE = "levels_started";
        private const string LEVELS_WIN_TABLE = "levels_win";
        private const string LEVELS_LOOSE_TABLE = "levels_loose";

        /// <summary>
        /// Read through StatsManager on every access, so it becomes available as soon as
        /// StatsManager has built its wrapper.
        /// </summary>
        private StatSessionWrapper bgs => statsManager.BGS;

        private int tricksBought = 0;
        private int tricksUsed = 0;
        private int tricksUsedFree = 0;

        private readonly GameSession gameSession;
        private readonly StatsManager statsManager;

        public WinLossManager(GameSession gs, StatsManager statsManager)
        {
            gameSession = gs;
            this.statsManager = statsManager;
        }

        #region callbacks check

        /// <summary>
        /// Only the four trick item types count. A rise adds to tricksBought, and a fall adds its
        /// size to tricksUsed: going from 3 to 1 adds 2. Changes made between levels also count
        /// until the next start resets them.
        /// </summary>
        public void OnConsumableChange(ConsumableChangedEvent e)
        {
            int delta = e.currentValue - e.previousValue;
            if (e.consumableType != "trickHummer" && e.consumableType != "trickBomb" &&
                e.consumableType != "trickColor" && e.consumableType != "trickPurge")
                return;

            if (delta > 0)
                tricksBought += delta;
            if (delta < 0)
                tricksUsed -= delta;
        }
        #endregion

        #region check level result

        /// <summary>
        /// The start row is written before the reset. When BGS is null the method returns early, so
        /// the counters are not reset.
        /// </summary>
        public void OnGameStarted(StartGameEvent e)
        {
            if (bgs == null)
                return;
            
            var commonKeys = GetCommonKey(e.match3Context.LevelNumInProgress, e.match3Context.LevelStructure);
            
            if (commonKeys != null)
                bgs.CreateExtended(commonKeys, LEVELS_STARTED_TABLE);

            ClearOnStart();
        }

        /// <summary>
        /// Resets only the bought and used counters.
        /// </summary>
        void ClearOnStart()
        {
            tricksBought = 0;
            tricksUsed = 0;
        }

        /// <summary>
        /// Writes nothing when the level has no structure. The free trick count comes from the game
        /// results, not from this class's counters.
        /// </summary>
        public void OnGameWin(GameFinishedEvent e)
        {
            if (bgs == null) return;
            var commonKeys = GetCommonKey(e.match3Context.LevelNumInProgress, e.match3Context.LevelStructure);
            if (commonKeys == null)
                return;
            commonKeys.Add("movesLeft", e.results.turnsLeft.ToString());
            commonKeys.Add("movesBought", e.results.movesBought.ToString());
            commonKeys.Add("tricksBought", tricksBought.ToString());
            commonKeys.Add("tricksUsed", tricksUsed.ToString());
            commonKeys.Add("tricksUsedFree", e.results.tricksUsedFree.ToString());
            commonKeys.Add("timeSpent", e.results.timeSpent.ToString());

            bgs.CreateExtended(commonKeys, LEVELS_WIN_TABLE);
        }

        /// <summary>
        /// Writes the same columns as a win, plus destroyLeft, percentsCompleted and a fixed LOOSE
        /// reason.
        /// </summary>
        public void OnGameLoose(GameFinishedEvent e)
        {
            if (bgs == null) return;
            var commonKeys = GetCommonKey(e.match3Context.LevelNumInProgress, e.match3Context.LevelStructure);
            if (commonKeys == null)
                return;
            commonKeys.Add("movesLeft", e.results.turnsLeft.ToString());
            commonKeys.Add("movesBought", e.results.movesBought.ToString());
            commonKeys.Add("tricksBought", tricksBought.ToString());
            commonKeys.Add("tricksUsed", tricksUsed.ToString());
            commonKeys.Add("tricksUsedFree", e.results.tricksUsedFree.ToString());
            commonKeys.Add("timeSpent", e.results.timeSpent.ToString());
            commonKeys.Add("destroyLeft", e.results.destroyLeft.ToString());
            commonKeys.Add("percentsCompleted",
                e.results.percentsCompleted.ToString());
            commonKeys.Add("reason", "LOOSE");

            bgs.CreateExtended(commonKeys, LEVELS_LOOSE_TABLE);
        }
        #endregion

        /// <summary>
        /// Returns null when the structure is null, which makes each caller skip its row. Lives and
        /// ruby count are read at call time, so a win row shows the values left after the level.
        /// </summary>
        Dictionary<string, string> GetCommonKey(int levelIndexInProgress, Match3LevelStructure levelStructure)
        {
            Dictionary<string, string> keys = null;
            if (levelStructure != null)
            {
                keys = new Dictionary<string, string>
                {
                    {"user_fk", StatService.USER_ID},
                    {"level_id", levelIndexInProgress.ToString()},
                    {"level_des", levelStructure.GetLevelInd().ToString()},
                    {"version",levelStructure.GetVersion().ToString()},
                    {"lives", gameSession.PlayerProgress.LivesState.GetCurrentLives(false).ToString()},
                    {"diamonds", gameSession.PlayerProgress.Items.GetItemCount(Constants.Items.Ruby, true).ToString()},
                    {"group_id", levelStructure.GetGroupId() }
                };
            }

            return keys;
        }
    }
}
