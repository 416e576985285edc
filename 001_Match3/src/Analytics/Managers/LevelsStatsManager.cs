/*
 * Keeps user_level rows keyed by progress index, design index, version and group id, so a new
 * level version starts a new row. Start, loss, win and unlock handlers update counters and
 * timestamps on these rows. Three markers are saved in player progress through commands: the level
 * start time, the unlocked version and whether payments began. Later reads of those markers decide
 * whether a start is sent again and whether a loss counts as before payment. Purchases made
 * outside a saga game are held in a field until the next game starts.
 */
using System.Collections.Generic;
using Analytics.Events;
using Analytics.Models;
using Match3;
using UnityEngine;
using Utils;

namespace Analytics.Managers
{
	public class LevelsStatsManager
	{
		private const string TABLE_NAME = "user_level";

		/// <summary>
		/// Cents paid while no saga game was active; they are added to the next started game's row
		/// and then reset.
		/// </summary>
		private int payments;
		/// <summary>
		/// Set when a game starts and cleared after a win or loss is recorded. MoneySpent uses it
		/// to choose which row a purchase goes to.
		/// </summary>
		private Match3ContextBase _activeGame;
		
		private readonly GameSession gameSession;
		private readonly StatsManager statsManager;

		private StatSessionWrapper bgs
		{
			get { return statsManager.BGS; }
		}
		
		public LevelsStatsManager(GameSession gs, StatsManager statsManager)
		{
			gameSession = gs;
			this.statsManager = statsManager;
			Init();
		}

		private void Init()
		{
			if (gameSession.firstSession)
			{
				UnlockFirstLevel();
			}
		}

		public void OnStartPlay(StartGameEvent e)
		{
			_activeGame = e.match3Context;
			GameStarted(_activeGame);
			// Held payments go to this game's row whatever its context type, but only saga games
			// also set the payments-started flag.
			SendPaymentsIfHas(_activeGame);
		}

		public void OnLoose(GameFinishedEvent e)
		{
			if (bgs == null)
				return;
			var key = GetKey(e.match3Context.LevelIndInProgress, e.match3Context.LevelStructure);
			var results = e.results;
			var helpUsed = IsHelpUsed(results);
			// This is read before the loss is written. IncreasePayments sets the flag for saga
			// games, and player progress keeps it.
			var paymentsStarted = GetLevelPaymentsStarted();
			var keyToUpdate = "losses_" + (helpUsed ? "h" : "nh");

			bgs.IncreaseValueExtended(key, keyToUpdate, 1, TABLE_NAME);
			
			// losses_bp counts only the losses that happen while the stored payments flag is still
			// unset.
			if (!paymentsStarted)
			{
				bgs.IncreaseValueExtended(key, "losses_bp", 1, TABLE_NAME);
			}
			
			bgs.UpdateValueExtended(key, "task_1_percent", e.results.percentsCompleted1.ToString(), TABLE_NAME);

			// The second task percentage is written only when the level defines more than one
			// task.
			if (e.match3Context.LevelStructure.GetLevelTasksData().tasks.Length > 1)
			{
				bgs.UpdateValueExtended(key, "task_2_percent", e.results.percentsCompleted2.ToString(), TABLE_NAME);
			}
			
			SaveGameSpending(results, key);

			_activeGame = null;
		}

		public void OnGameWin(GameFinishedEvent e)
		{
			if (bgs == null)
				return;
			var key = GetKey(e.match3Context.LevelIndInProgress, e.match3Context.LevelStructure);
			var results = e.results;
			var helpUsed = IsHelpUsed(results);
			
			bgs.IncreaseValueExtended(key, helpUsed ? "win_h" : "win_nh", 1, TABLE_NAME);
			bgs.UpdateValueExtended(key, "win_turns", e.results.turnsUsed.ToString(), TABLE_NAME);
			bgs.UpdateValueExtended(key, "finish_time", TimeMachine.NowUnixSeconds(true).ToString(), TABLE_NAME);
			// Each read of OrderCounter raises and saves the stored counter, so it must be read
			// exactly once per win.
			bgs.UpdateValueExtended(key, "win_order_counter", OrderCounter.ToString(), TABLE_NAME);

			SaveGameSpending(results, key);
			RemoveValuesFromStatsMap();
			
			_activeGame = null;
		}

		public void OnLevelUnlock(GameFinishedEvent e)
		{
			if (bgs == null)
				return;

			UnlockLevel(e.match3Context);
		}

		public void MoneySpent(BillingEvent e)
		{
			// Cents are truncated, so 2.5 USD gives 250 and 0.019 USD gives 1.
			var paymentCents = (int) (e.USDValue * 100);

			// A purchase made during a saga game goes straight to that game's row. Every other
			// purchase waits in payments until the next game starts.
			if (_activeGame != null && _activeGame.Type == Match3ContextType.Saga)
			{
				IncreasePayments(_activeGame, paymentCents);
			}
			else
			{
				payments += paymentCents;
			}
		}

		public void OnLiveChange(ConsumableChangedEvent e)
		{
			if (bgs == null)
				return;
			// Counts only ruby spending whose purchase model is for lives and has a level context.
			// Gains and other consumables return early.
			if(e.consumableType != Constants.Items.Ruby || e.Delta >=0 || e.model == null || e.model.id != Constants.Items.Lives || e.model.match3Context == null)
				return;
			var key = GetKey(e.match3Context.LevelIndInProgress, e.model.match3Context.LevelStructure);
			// Delta is negative here, so -Delta adds a positive count; spending 12 rubies adds 12.
			bgs.IncreaseValueExtended(key, "diamonds_lives", -e.Delta, TABLE_NAME);
		}
		
		private void GameStarted(Match3ContextBase match3Context)
		{
			if (match3Context.Type != Match3ContextType.Saga)
			{
				return;
			}
			
			var time = GetLevelStartedTime();
			// A stored unlocked version that differs from this level's version means a new version
			// is being played, so a fresh row is created before the start is written.
			var levelHasChanged = GetLevelUnlockedVersion() != match3Context.LevelStructure.GetVersion();
			
			if (levelHasChanged)
			{
				LevelUnlocked(match3Context.LevelStructure);
			}

			// Writes start_time when the version changed or no start time is stored. It uses the
			// stored time if that is non-zero, and the current time otherwise. A stored time with
			// an unchanged version writes nothing.
			if (levelHasChanged || time == 0)
			{
				var t = time != 0 ? time : TimeMachine.NowUnixSeconds(true);
				SendGameStarted(match3Context, t);
			}
			
			UpdateLastGameTime(match3Context);
		}

		private void LevelUnlocked(Match3LevelStructure levelStructure)
		{
			if (bgs == null)
				return;
			
			if (levelStructure == null)
				return;
			
			// The key takes the level index from current progress rather than from a game context,
			// so the row matches only when progress already points at this level.
			var key = GetKey(gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, levelStructure);
			bgs.CreateExtended(key, TABLE_NAME);

			if (levelStructure.Match3ContextType == Match3ContextType.Saga)
			{
				SaveLevelUnlockedVersion(levelStructure.GetVersion());
			}
		}

		private void UpdateLastGameTime(Match3ContextBase match3Context)
		{
			if (bgs == null)
				return;
			var key = GetKey(match3Context.LevelIndInProgress, match3Context.LevelStructure);
			bgs.UpdateValueExtended(key, "last_game_time", TimeMachine.NowUnixSeconds(true).ToString(), TABLE_NAME);
		}

		private void SendGameStarted(Match3ContextBase match3Context, long time)
		{
			if (bgs == null)
				return;
			var key = GetKey(match3Context.LevelIndInProgress, match3Context.LevelStructure);
			bgs.UpdateValueExtended(key, "start_time", time.ToString(), TABLE_NAME);

			if (match3Context.Type == Match3ContextType.Saga)
			{
				SaveLevelStarted();
			}
		}

		private void SendPaymentsIfHas(Match3ContextBase game)
		{
			// Zero held cents means there is nothing to send. Otherwise the total moves to this
			// game's row and is cleared, so it is counted only once.
			if (payments != 0)
			{
				IncreasePayments(game, payments);
				payments = 0;
			}
		}
		
		private void IncreasePayments(Match3.Match3ContextBase match3Context, int payments)
		{
			if (bgs == null)
				return;
			var key = GetKey(match3Context.LevelIndInProgress, match3Context.LevelStructure);
			bgs.IncreaseValueExtended(key, "payments", payments, TABLE_NAME);
			
			if (match3Context.Type == Match3ContextType.Saga)
			{
				SaveLevelPaymentsStarted();
			}
		}
		
		private void UnlockFirstLevel()
		{
			var firstLevel = gameSession.Match3LevelsProvider.GetLevel(0) as Match3LevelStructure;

			firstLevel.SetContextType(Match3ContextType.Saga);
			
			LevelUnlocked(firstLevel);
		}

		private void UnlockLevel(Match3ContextBase match3Context)
		{
			if (match3Context.Type == Match3ContextType.Saga)
			{
				// Picks the level that progress currently points at, which matches the index
				// LevelUnlocked uses for its key.
				var level = gameSession.Match3LevelsProvider.GetLevel(gameSession.PlayerProgress.Match3ProgressState) as Match3LevelStructure;
				
				level.SetContextType(match3Context.Type);
				
				LevelUnlocked(level);
			}
		}

		private void RemoveValuesFromStatsMap()
		{
			gameSession.CommandProcessor.Execute(new RemoveValuesFromStatsMapCommand());
		}

		private void SaveGameSpending(Match3GameResults results, Dictionary<string, string> key)
		{
			if (bgs == null)
				return;
			if (results.bonusTimeSpending > 0)
			{
				bgs.IncreaseValueExtended(key, "diamonds_time", results.bonusTimeSpending, TABLE_NAME);
			}

			if (results.tricksUsedPrice > 0)
			{
				bgs.IncreaseValueExtended(key, "diamonds_tricks", results.tricksUsedPrice, TABLE_NAME);
			}
		}

		private bool IsHelpUsed(Match3GameResults results)
		{
			return results.gameProlongationUsed || results.tricksUsed > 0;
		}
		
		private int OrderCounter
		{
			get
			{
				var playerProgress = gameSession.PlayerProgress;
				// Pre-increment, so a stored 4 becomes 5 and 5 is returned. Player progress is
				// saved right away so the new value is kept.
				var value = ++playerProgress.statsEventsOrderCounter;
				
				gameSession.PlayerProgress.SavePlayerProgress(false);
				
				return value;
			}
		}
		
		private void SaveLevelUnlockedVersion(int version)
		{
			var levelUnlockedCommand = new SetLevelUnlockedVersionCommand(version);
			
			gameSession.CommandProcessor.Execute(levelUnlockedCommand);
		}

		private int GetLevelUnlockedVersion()
		{
			return gameSession.PlayerProgress.levelUnlockedVersion;
		}
		
		private void SaveLevelStarted()
		{
			var time = TimeMachine.NowUnixSeconds(true);
			
			gameSession.CommandProcessor.Execute(new SetLevelStartedTimeCommand(time));
		}
		
		private long GetLevelStartedTime()
		{
			return gameSession.PlayerProgress.levelStartedTime;
		}
		
		private void SaveLevelPaymentsStarted()
		{
			gameSession.CommandProcessor.Execute(new SetLevelPaymentsStartedCommand(true));
		}
		
		private bool GetLevelPaymentsStarted()
		{
			return gameSession.PlayerProgress.levelPaymentsStarted;
		}

		/// <summary>
		/// Every user_level write goes through this key, so rows differ by progress index, design
		/// index, version and group.
		/// </summary>
		private Dictionary<string, string> GetKey(int levelIndexInProgress, Match3LevelStructure levelStructure)
		{
			return new Dictionary<string, string>()
			{
				{"user_fk", "$userID$"},
				{"level_index", levelIndexInProgress.ToString()},
				{"level_des", levelStructure.GetLevelInd().ToString()},
				{"version", levelStructure.GetVersion().ToString()},
				{"group_id", levelStructure.GetGroupId()}
			};
		}
	}
}
