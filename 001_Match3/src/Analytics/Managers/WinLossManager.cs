/*
 * Writes one row per level start, win and loss into three tables, each built on a shared key of
 * level, version, lives, rubies and group. Between a start and the end of that game, it counts
 * trick items gained and spent from consumable changes. The start handler resets those counts, so
 * the totals in win and loss rows cover only one game. Results the game reports itself, such as
 * moves and time, are copied from the finish event.
 */
using System.Collections.Generic;
using Analytics.Events;
using Utils;

namespace Analytics.Managers
{
	public class WinLossManager
	{
		private const string LEVELS_STARTED_TABLE = "levels_started";
		private const string LEVELS_WIN_TABLE = "levels_win";
		private const string LEVELS_LOOSE_TABLE = "levels_loose";

		private int tricksBought;
		private int tricksUsed;
		private int tricksUsedFree;

		private readonly GameSession gameSession;
		private readonly StatsManager statsManager;

		private StatSessionWrapper bgs
		{
			get { return statsManager.BGS; }
		}
		
		public WinLossManager(GameSession gs, StatsManager statsManager)
		{
			gameSession = gs;
			this.statsManager = statsManager;
		}
		
		public void OnConsumableChange(ConsumableChangedEvent e)
		{
			var delta = e.currentValue - e.previousValue;
			
			// Only the four trick consumables are counted, and any other type returns before the
			// totals change.
			if(e.consumableType != "trickHummer"
			   && e.consumableType != "trickBomb"
			   && e.consumableType != "trickColor"
			   && e.consumableType != "trickPurge")
				return;
			
			if (delta > 0)
			{
				tricksBought += delta;
			}

			if (delta < 0)
			{
				// Delta is negative, so subtracting it adds the amount used; going from 3 to 1
				// adds 2.
				tricksUsed -= delta;
			}
		}

		public void OnGameStarted(StartGameEvent e)
		{
			if (bgs == null)
				return;
			
			var key = GetCommonKey(e.match3Context);
			// With no level structure there is no key, so no row is written.
			if(key != null)
				bgs.CreateExtended(key, LEVELS_STARTED_TABLE);
			
			// The counts are reset only when a session exists, because the early return above
			// skips this line.
			ClearOnStart();
		}

		private void ClearOnStart()
		{
			tricksBought = 0;
			tricksUsed = 0;
		}

		public void OnGameWin(GameFinishedEvent e)
		{
			if (bgs == null)
				return;
			var key = GetCommonKey(e.match3Context);
			if (key == null)
				return;
			
			// Each call builds a fresh key dictionary, so these added columns never collide across
			// calls.
			key.Add("movesLeft", e.results.turnsLeft.ToString());
			key.Add("movesBought", e.results.movesBought.ToString());
			key.Add("tricksBought", tricksBought.ToString());
			key.Add("tricksUsed", tricksUsed.ToString());
			key.Add("tricksUsedFree", e.results.tricksUsedFree.ToString());
			key.Add("timeSpent", e.results.timeSpent.ToString());
			bgs.CreateExtended(key, LEVELS_WIN_TABLE);
		}

		public void OnGameLoose(GameFinishedEvent e)
		{
			if (bgs == null)
				return;
			var key = GetCommonKey(e.match3Context);
			if (key == null)
				return;

			key.Add("movesLeft", e.results.turnsLeft.ToString());
			key.Add("movesBought", e.results.movesBought.ToString());
			key.Add("tricksBought", tricksBought.ToString());
			key.Add("tricksUsed", tricksUsed.ToString());
			key.Add("tricksUsedFree", e.results.tricksUsedFree.ToString());
			key.Add("timeSpent", e.results.timeSpent.ToString());
			// Loss rows add the remaining targets, the completion percentage and a fixed LOOSE
			// reason to the win columns.
			key.Add("destroyLeft", e.results.destroyLeft.ToString());
			key.Add("percentsCompleted", e.results.percentsCompleted.ToString());
			key.Add("reason", "LOOSE");
			bgs.CreateExtended(key, LEVELS_LOOSE_TABLE);
		}

		private Dictionary<string, string> GetCommonKey(Match3.Match3ContextBase context)
		{
			Dictionary<string, string> key = null;
			if (context.LevelStructure != null)
			{
				key = new Dictionary<string, string>()
				{
					{"user_fk", "$userID$"},
					{"level_id", context.LevelIndInProgress.ToString()},
					{"level_des", context.LevelStructure.GetLevelInd().ToString()},
					{"version", context.LevelStructure.GetVersion().ToString()},
					{"lives", context.GetLivesState().LivesState.GetCurrentLives(false).ToString()},
					{"diamonds", gameSession.PlayerProgress.Items.GetItemCount(Constants.Items.Ruby).ToString()},
					{"group_id", context.LevelStructure.GetGroupId()}
				
				};
			}
			return key;
		}
	}
}
