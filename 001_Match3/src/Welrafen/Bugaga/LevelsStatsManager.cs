/*
 * Keeps one user_level row per played Saga level and updates its columns as the level is unlocked,
 * started, lost, won or paid for. Every row is addressed by the same five-column key from GetKey,
 * so successive updates build up on one record. The game being played is held in _activeGame from
 * OnStartPlay until a win or loss, and purchases made outside it are pooled until the next start.
 * Start time, unlocked version and the payments flag are kept in PlayerProgress through commands
 * rather than in this object.
 */
using System.Collections.Generic;
using Match3;
using Utils;

namespace Welrafen.Bugaga
{
    public class LevelsStatsManager
    {
        private const string TABLE_NAME = "user_level";

	    private StatSessionWrapper bgs => statsManager.BGS;

	    /// <summary>
	    /// Purchase amounts in cents made while no Saga game was active. They are flushed to the
	    /// next level started.
	    /// </summary>
	    private int payments = 0;
	    /// <summary>
	    /// Set on start and cleared on win or loss. It decides where purchases are counted.
	    /// </summary>
	    private Match3ContextBase _activeGame = null;
	    private GameSession gameSession;
	    private StatsManager statsManager;


	    #region INIT

	    public LevelsStatsManager(GameSession gs, StatsManager statsManager)
	    {
		    this.gameSession = gs;
		    this.statsManager = statsManager;
		    Init();
	    }

	    private void Init()
	    {
			// On a first session, level 0 gets its row before any game starts.
			if (gameSession.firstSession)
			{
				UnlockFirstLevel();	
			}
	    }

	    #endregion



	    #region EVENTS

	    public void OnStartPlay(StartGameEvent e)
	    {
		    // _activeGame is set even when the session wrapper is null, so purchase routing still
		    // follows the game.
		    _activeGame = e.match3Context;
		    GameStarted(_activeGame);
		    SendPaymentsIfHas(_activeGame);
	    }

	    public void OnLoose(GameFinishedEvent e)
	    {
		    if (bgs == null)
		    {
			    return;
		    }

		    var key = GetKey(e.match3Context.LevelNumInProgress, e.match3Context.LevelStructure);
		    var results = e.results;
		    bool isHelpUsed = IsHelpUsed(results);
		    bool paymentsStarted = GetLevelPaymentsStarted();
		    // The loss counter is split by help use, e.g. a game with a continue increments
		    // losses_h.
		    string increaseFieldName = "losses_" + (isHelpUsed ? "h" : "nh");
		    
		    bgs.IncreaseValueExtended(key, increaseFieldName, 1, TABLE_NAME);
		    // losses_bp counts losses made before any payment on this level, judged by the
		    // persisted payments flag.
		    if (!paymentsStarted)
		    {
			    bgs.IncreaseValueExtended(key, "losses_bp", 1, TABLE_NAME);
		    }
		    bgs.UpdateValueExtended(key, "task_1_percent", e.results.percentsCompleted1.ToString(), TABLE_NAME);
		    // The second task's percent is written only for levels with more than one task.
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
			{
				return;
			}

			var key = GetKey(e.match3Context.LevelNumInProgress, e.match3Context.LevelStructure);
			var results = e.results;
			bool isHelpUsed = IsHelpUsed(results);
			// Win columns mirror the loss split: win_h when a continue or any trick was used,
			// otherwise win_nh.
			string increaseFieldName = isHelpUsed ? "win_h" : "win_nh";

			bgs.IncreaseValueExtended(key, increaseFieldName, 1, TABLE_NAME);
			bgs.UpdateValueExtended(key, "win_turns", e.results.turnsUsed.ToString(), TABLE_NAME);
			bgs.UpdateValueExtended(key, "finish_time", TimeMachine.NowUnixSeconds(true).ToString(), TABLE_NAME);
			// Reading OrderCounter increments and saves the persisted counter, so each win takes
			// the next number.
			bgs.UpdateValueExtended(key, "win_order_counter", OrderCounter.ToString(), TABLE_NAME);

			SaveGameSpending(results, key);

			// This class clears the stats map after wins; losses keep it.
			RemoveValuesFromStatsMap();
			_activeGame = null;
		}

		public void OnLevelUnlock(GameFinishedEvent e)
		{
			if (bgs == null)
			{
				return;
			}
			UnlockLevel(e.match3Context);
		}

		public void MoneySpent(BillingEvent e)
		{
			// Converts dollars to whole cents, truncating: 2.5 becomes 250 and 0.999 becomes 99.
			int value = (int) ((e.USDValue) * 100);
			// With no active Saga game, the amount waits in payments for the next OnStartPlay.
			if (_activeGame != null && (_activeGame.Type == Match3ContextType.Saga))
			{
				IncreasePayments(_activeGame, value);
			}
			else
			{
				payments += value;
			}
		}

		public void OnLiveChange(ConsumableChangedEvent e)
		{
			if (bgs == null)
			{
				return;
			}

			// Only ruby spends made to buy lives within a Match3 context count. Gains and other
			// purchases return early.
			if (!(e.consumableType == Constants.Items.Ruby 
			      && e.Delta < 0 
			      && e.model != null 
			      && e.model.id == Constants.Items.Lives 
			      && e.model.match3Context != null))
			{
				return;
			}
			// The key uses the event's level number but the level structure from the model's
			// context.
			var key = GetKey(e.match3Context.LevelNumInProgress, e.model.match3Context.LevelStructure);
			// Delta is negative here, so its negation adds the rubies spent, e.g. 15 to 5 adds 10.
			bgs.IncreaseValueExtended(key, "diamonds_lives",  -e.Delta, TABLE_NAME);
		}

		#endregion

		private void GameStarted(Match3ContextBase match3Context)
		{
			if (match3Context.Type != Match3ContextType.Saga)
			{
				return;
			}
			long levelStartedTime = GetLevelStartedTime();
			// A level whose version differs from the stored unlocked version is treated as newly
			// unlocked and gets its row.
			var levelUnlocked = GetLevelUnlockedVersion() != match3Context.LevelStructure.GetVersion();
			
			if (levelUnlocked)
			{
				LevelUnlocked(match3Context.LevelStructure);
			}
			
			// Start time is written on unlock or when no start time is stored. A stored nonzero
			// time is reused instead of now.
			if (levelUnlocked || levelStartedTime == 0)
			{
				long time = levelStartedTime != 0 ? levelStartedTime : TimeMachine.NowUnixSeconds(true);
				SendGameStarted(match3Context, time);
			}

			UpdateLastGameTime(match3Context);
		}

		private void LevelUnlocked(Match3LevelStructure levelStructure)
		{
			if (bgs == null)
			{
				return;
			}
			if (levelStructure == null)
			{
				return;
			}
			// The key uses the player's current level index, not the context's level number.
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
			{
				return;
			}
			var key = GetKey(match3Context.LevelNumInProgress, match3Context.LevelStructure);
			bgs.UpdateValueExtended(key, "last_game_time", TimeMachine.NowUnixSeconds(true).ToString(), TABLE_NAME);
		}
		
		private void SendGameStarted(Match3ContextBase match3Context, long time)
		{
			if (bgs == null)
			{
				return;
			}
			var key = GetKey(match3Context.LevelNumInProgress, match3Context.LevelStructure);
			bgs.UpdateValueExtended(key, "start_time", time.ToString(), TABLE_NAME);
			if (match3Context.Type == Match3ContextType.Saga)
			{
				SaveLevelStarted();
			}
		}

		private void SendPaymentsIfHas(Match3ContextBase game)
		{
			// Pending cents go to the first level started after the purchases, then the pool
			// resets.
			if (payments != 0)
			{
				IncreasePayments(game, payments);
				payments = 0;
			}
		}

		private void IncreasePayments(Match3ContextBase match3Context, int payments)
		{
			if (bgs == null)
			{
				return;
			}
			var key = GetKey(match3Context.LevelNumInProgress, match3Context.LevelStructure);
			bgs.IncreaseValueExtended(key, "payments", payments, TABLE_NAME);
			// Sets the persisted flag that OnLoose reads to skip losses_bp.
			if (match3Context.Type == Match3ContextType.Saga)
			{
				SaveLevelPaymentsStarted();
			}
		}
		
		private void UnlockFirstLevel()
		{
			var levelStructure = gameSession.Match3LevelsProvider.GetLevel(0) as Match3LevelStructure;
			levelStructure.SetContextType(Match3ContextType.Saga);
			LevelUnlocked(levelStructure);
		}

		private void UnlockLevel(Match3ContextBase match3Context)
		{
			if (match3Context.Type == Match3ContextType.Saga)
			{
				// The unlocked level is looked up from the player's progress state rather than
				// from the event.
				var levelStructure = gameSession.Match3LevelsProvider.GetLevel(gameSession.PlayerProgress.Match3ProgressState) as Match3LevelStructure;
				levelStructure.SetContextType(match3Context.Type);
				LevelUnlocked(levelStructure);
			}
		}
		
		private void RemoveValuesFromStatsMap()
		{
			var removePurchasedConsumablesNumberCommand = new RemoveValuesFromStatsMapCommand();
			gameSession.CommandProcessor.Execute(removePurchasedConsumablesNumberCommand);
		}

		private void SaveGameSpending(Match3GameResults results, Dictionary<string, string> key)
		{
			if (bgs == null)
			{
				return;
			}
			// Only positive spends are added; zero leaves the column untouched.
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

		/// <summary>
		/// Getter with side effects: each read adds one to statsEventsOrderCounter and saves
		/// progress, e.g. 41 becomes 42 and 42 is returned.
		/// </summary>
		private int OrderCounter
		{
			get
			{
				var state = gameSession.PlayerProgress;
				int newValue = state.statsEventsOrderCounter + 1;
				state.statsEventsOrderCounter = newValue;
				gameSession.PlayerProgress.SavePlayerProgress();
				return newValue;
			}
		}
		
		#region PLAYER_PREFS_METHODS
		
		private void SaveLevelUnlockedVersion(int version)
		{
			var setLevelUnlockedVersionCommand = new SetLevelUnlockedVersionCommand(version);
			gameSession.CommandProcessor.Execute(setLevelUnlockedVersionCommand);
		}

		private int GetLevelUnlockedVersion()
		{
			return gameSession.PlayerProgress.levelUnlockedVersion;
		}
		
		private void SaveLevelStarted()
		{
			var command = new SetLevelStartedTimeCommand(TimeMachine.NowUnixSeconds(true));
			gameSession.CommandProcessor.Execute(command);
		}

		private long GetLevelStartedTime()
		{
			return gameSession.PlayerProgress.levelStartedTime;
		}

		private void SaveLevelPaymentsStarted()
		{
			var command = new SetLevelPaymentsStartedCommand(true);
			gameSession.CommandProcessor.Execute(command);
		}

		private bool GetLevelPaymentsStarted()
		{
			return gameSession.PlayerProgress.levelPaymentsStarted;
		}
		
		#endregion
		
		/// <summary>
		/// Five columns identify the row: user token, level index in progress, design index,
		/// version and group id.
		/// </summary>
		private Dictionary<string, string> GetKey(int levelIndexInProgress, Match3LevelStructure levelStructure)
		{
			var key = new Dictionary<string, string>();
			key.Add("user_fk", "$userID$");
			key.Add("level_index", levelIndexInProgress.ToString());
			key.Add("level_des", levelStructure.GetLevelInd().ToString());
			key.Add("version", levelStructure.GetVersion().ToString());
			key.Add("group_id", levelStructure.GetGroupId());
			return key;
		}
	}
}
