/*
 * Ties one tournament's config, manifest entry and saved state to the leaderboard UI and the
 * server. The flow state is derived on every call: INIT until the initial reward is taken, then
 * PROGRESS, then RESULTS once the clock passes Till minus TakeRewardSeconds. A UniRx timer
 * requests leaderboard downloads at once and every 20 minutes; results arrive as a
 * TOLeadeboardDownloaded UI event matching the state id, which stores the board and recomputes
 * places. Wins recompute places locally and push the score, while _oldLeaderBoardForUi keeps a
 * snapshot so the popup can animate the player's move. Dispose stops the timer and unsubscribes.
 */
using Welrafen.Helpers.JSON;
using Welrafen.Managers.Social;
using Welrafen.MCMU.Managers.OfferManager;
using Welrafen.MCMU.UI.Tournaments;
using Events.UIEvents;
using Events.UIEvents.Tournaments;
using Events.UIEvents.Town;
using Offers;
using System;
using System.Linq;
using UI.Tournaments.RewardUI;
using UniRx;
using UnityEngine;
using Utils.LocaleData;

namespace Welrafen.MCMU.Managers.OfferManager
{
	public class TOModel : UIEventSubscriber, IDisposable
	{
		public readonly TournamentConfig Config;
		public readonly Manifest.Entries.EntryTO Entry;
		public readonly TOStateData State;		
		public LeaderBoardData LeaderBoardData { get; private set; }

		/// <summary>
		/// Snapshot of the board as last shown: created by the first RecalculatePlaces and reset
		/// after each animated build. The animation flag is set when the local score differs from
		/// the player's downloaded row.
		/// </summary>
		LeaderBoardData _oldLeaderBoardForUi;
		bool _needShowLeaderboardAnimation = false;
		/// <summary>
		/// Set once a download lands during the results period; after that, results clicks reuse
		/// the cached board.
		/// </summary>
		bool _leaderboardUpdatedInResultPeriod;
		
		readonly GameSession _gameSession;
		readonly IDisposable _updateLeaderboardTimer;

		public TOModel(GameSession gameSession, TournamentConfig config, TOStateData state, Manifest.Entries.EntryTO entry)
		{
			_gameSession = gameSession;

			Config = config;
			State = state;
			Entry = entry;			

			// Due time 0 makes the first tick come right away, then every 1200 s;
			// UpdateLeaderBoardByTimer ignores the tick value.
			_updateLeaderboardTimer = UniRx.Observable.Timer(TimeSpan.FromSeconds(0),TimeSpan.FromSeconds(20*60)).Subscribe(UpdateLeaderBoardByTimer);			

			Subscribe();
		}

		public bool IsLeaderboardDownloaded()
		{
			return LeaderBoardData != null;
		}

		public bool IsTOJoinedOnServer()
		{
			// Both ids must be positive; while either is 0 the player is not registered, and calls
			// go through InsertProgress instead.
			return State.InternalUserID > 0 && State.LeaderboardID > 0;
		}

		/// <summary>
		/// INIT never downloads; RESULTS downloads only until a board is cached; PROGRESS downloads
		/// on every tick.
		/// </summary>
		public void UpdateLeaderBoardByTimer(long t)
		{			
			var state = GetTOFlowState();

			if (state == TOFlowState.STATE_INIT)
				return;

			if (state == TOFlowState.STATE_RESULTS && IsLeaderboardDownloaded())
				return;
			
			DownloadLeaderBoard();
		}
		
		/// <summary>
		/// Results are checked first but require InitRewardTaken, so a player who never took the
		/// initial reward stays in INIT even after the results period begins.
		/// </summary>
		public TOFlowState GetTOFlowState()
		{
			if (IsResultsFlowState())
			{
				return TOFlowState.STATE_RESULTS;
			}

			if (State.InitRewardTaken)
				return TOFlowState.STATE_PROGRESS;

			return TOFlowState.STATE_INIT;
		}

		/// <summary>
		/// INIT already implies the reward was not taken, so in effect this is true only when
		/// State.Score has reached InitRewardScore.
		/// </summary>
		public bool IsInitialRewardFlowState()
		{
			return !State.InitRewardTaken
			       && GetTOFlowState() == TOFlowState.STATE_INIT
			       && IsInitScoreCollected();
		}

		public bool IsResultsFlowState()
		{
			return State.InitRewardTaken && IsResultsPeriod();
		}

		public bool IsResultsPeriod()
		{		
			return TimeHelper.NowTotalSeconds() > StartResultsAtSeconds();
		}

		public long FinishProgressAfterSeconds()
		{
			return State.DistributionData.Till;
		}

		/// <summary>
		/// With Till 10000 and TakeRewardSeconds 3600 this gives 6400; IsResultsPeriod uses a
		/// strict greater-than, so second 6400 itself still counts as progress.
		/// </summary>
		public long StartResultsAtSeconds()
		{
			return FinishProgressAfterSeconds() - Entry.TakeRewardSeconds;
		}

		/// <summary>
		/// Not clamped, so once the results period starts this goes negative.
		/// </summary>
		int GetTimerInSeconds()
		{
			return (int) (StartResultsAtSeconds() - TimeHelper.NowTotalSeconds());
		}

		#region Clicks
		public void OnClicked()
		{
			var state = GetTOFlowState();

			if (state == TOFlowState.STATE_INIT)
			{
				OnClickInitialState();
			}
			else
			if (state == TOFlowState.STATE_PROGRESS)
			{
				OnClickProgressState();
			}
			else
			if (state == TOFlowState.STATE_RESULTS)
			{
				OnClickResultsState();
			}			
		}

		void ShowAsNotJoined()
		{
			UIEventManager.OnEvent(new OpenTournamentNotJoinedUIEvent(GetTimerInSeconds(), Config));
		}

		void OnClickInitialState()
		{
			if (IsInitScoreCollected())
			{
				ShowInitRewardUI();
			}
			else
			{
				ShowAsNotJoined();
			}
		}

		/// <summary>
		/// With no callback, ShowInfoFromLeaderboard becomes the action handed to the reward
		/// window.
		/// </summary>
		public void ShowInitRewardUI(Action onComplete = null)
		{   
			Action visualAction = onComplete;
			if (visualAction == null)
				visualAction = ShowInfoFromLeaderboard;			

			var rewardUI = UiManager.GetOrCreateUi<TournamentRewardUI>(_gameSession);

			rewardUI.InitializeAsInitialReward(State.Id, visualAction);
			rewardUI.ShowWindow();
		}

		public void ShowResultRewardUI()
		{
			// GetResultVisualActionForLeague returns null, so visualAction is null and the
			// ?.Invoke in ShowSingleReward does nothing.
			var visualAction = GetResultVisualActionForLeague();
			var model        = new ToRewardPopupModelResult(_gameSession, this);
			var rewardType   = model.GetRewardType();

			if (rewardType == TournamentRewardTypes.Gift)
			{
				ShowSingleReward(visualAction, model);
				return;
			}

			var rewardUI = UiManager.GetOrCreateUi<TournamentRewardUI>(_gameSession);

			rewardUI.InitializeAsResultReward(State.Id, visualAction);		
			rewardUI.ShowWindow();
		}

		private void ShowSingleReward(Action onRewardShowComplete, ToRewardPopupModelResult model)
		{
			var popup  = UiManager.GetOrCreateUi<global::UI.Prize.TournamentPrizeUI>(_gameSession);
			var type   = model.GetRewardType();
			// Only the first reward of the Gift tier is described and shown in the prize popup.
			var reward = GetReward(type).First();
			var param  = RewardHelper.GetRewardDescription(_gameSession.GameData, reward, RewardHelper.RewardDescriptionType.SHORT, 90f);

			var prizeModel = new global::UI.Prize.PrizeWindowModel
			{
				Icon       = param.Icon,
				Text       = param.Count.Localize(),
				RewardId   = param.Id,
				RewardType = param.Type
			};

			popup.Initialize(prizeModel, model.ToModel.Config, () =>
			{
				model.OnOpenClicked();
				onRewardShowComplete?.Invoke();
			}).ShowWindow();
		}

		public void ShowInfo(Action onInfoClosed)
		{
			UIEventManager.OnEvent(new OpenTournamentJoinedUIEvent(State.Id, GetTimerInSeconds(), Config, onInfoClosed));
		}

		public void ShowInfoFromLeaderboard()
		{
			ShowInfo(ShowLeaderboard);
		}

		public void ShowLeagueInfoPopup()
		{
		}

		/// <summary>
		/// Uses the same callback on both paths. Before the server ids exist, InsertProgress is
		/// used; OnLeaderboardDownloaded then saves the ids from the first data received.
		/// </summary>
		void DownloadLeaderBoard(Action onComplete = null)
		{			
			if (IsTOJoinedOnServer())
			{
				TOHelper.GetLeaderboard(State.Id, State.InternalUserID, State.LeaderboardID, onComplete);
			}
			else
			{
				TOHelper.InsertProgress(_gameSession.PlayerProgress, State, onComplete);
			}
		}

		void OnClickResultsState()
		{
			// With nothing cached, this starts a download, raises the no-internet event and
			// returns; HandleTOResult later draws only if a leaderboard popup is already open.
			if (!IsLeaderboardDownloaded())
			{
				DownloadLeaderBoard(HandleTOResult);
				UIEventManager.OnEvent(new NoInternetEvent(NoInternetEvent.NO_INTERNET_REASON));
				return;
			}
			
			var tournamentLeaderboardPopup = UiManager.GetOrCreateUi<TOLeaderboardPopup>(_gameSession);

			var model = _gameSession.TOManager.GetTOModel(State.Id);
			tournamentLeaderboardPopup.Initialize(model, model.GetCurrentLeague().Uid);

			tournamentLeaderboardPopup.ShowWindow();
			UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui));

			// The board is known to be cached at this point, so this reduces to whether a download
			// has already happened during the results period.
			var needRefreshLeaderboard = !_leaderboardUpdatedInResultPeriod || !IsLeaderboardDownloaded();
			if (needRefreshLeaderboard)
			{
				DownloadLeaderBoard(HandleTOResult);
			}
			else
			{
				HandleTOResult();
			}
		}

		void HandleTOResult()
		{
			var ui = UiManager.GetUI<TOLeaderboardPopup>();

			if (ui != null)
			{
				BuildVisualLeaderboard(ui);
			}
		}

		void OnResultLeaderBoardAnimationComplete()
		{
			var ui = UiManager.GetUI<TOLeaderboardPopup>();
			if (ui != null)
			{
				ui.Close();
			}

			ShowResultRewardUI();			
		}

		void OnClickProgressState()
		{
			TryShowLeaderboardWithInternetCheck();		
		}

		public void TryShowLeaderboardWithInternetCheck()
		{
			if (DeviceManager.IsNetworkReachable)
			{
				ShowLeaderboard();
			}
			else
			{
				UIEventManager.OnEvent(new NoInternetEvent(NoInternetEvent.NO_INTERNET_REASON));
			}
		}

		public void ShowLeaderboard()
		{
			// With nothing cached, this only starts a download with no callback and returns
			// without opening the popup.
			if (!IsLeaderboardDownloaded())
			{
				DownloadLeaderBoard();
				return;
			}
			
			var ui = UiManager.GetOrCreateUi<TOLeaderboardPopup>(_gameSession);

			var model = _gameSession.TOManager.GetTOModel(State.Id);
			ui.Initialize(model, model.GetCurrentLeague().Uid);

			if (IsLeaderboardDownloaded())
			{
				BuildVisualLeaderboard(ui);
			}
			else
			{
				DownloadLeaderBoard(() => { BuildVisualLeaderboard(ui); });
			}
			
			ui.ShowWindow();
			UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui));
		}

		/// <summary>
		/// Relies on _oldLeaderBoardForUi, which RecalculatePlaces creates in the same call that
		/// can set the animation flag. It puts the old place and score on the player's row in a
		/// fresh copy and passes the new place separately: old place 5 with score 100 and new place
		/// 3 shows the row at 5/100 with target 3.
		/// </summary>
		private void BuildVisualLeaderboard(TOLeaderboardPopup ui)
		{			
			if (_needShowLeaderboardAnimation)
			{
				var oldMyItemData = GetMyLeaderBoardItemData(_oldLeaderBoardForUi);
				var oldMyPlace = oldMyItemData.Place;
				var oldMyScore = oldMyItemData.Score;
				
				_oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
				var myNewItemData = GetMyLeaderBoardItemData(_oldLeaderBoardForUi);
				var newMyPlace = myNewItemData.Place;

				myNewItemData.Place = oldMyPlace;
				myNewItemData.Score = oldMyScore;

				// False sorts before true, so the player is placed after any rows sharing the old
				// place.
				_oldLeaderBoardForUi.Leaderboard = _oldLeaderBoardForUi.Leaderboard
					.OrderBy(o => o.Place)
					.ThenBy(o => ReferenceEquals(o, myNewItemData))
					.ToArray();

				_oldLeaderBoardForUi.Index = Array.IndexOf(_oldLeaderBoardForUi.Leaderboard, myNewItemData);

				ui.BuildLeaderboard(_oldLeaderBoardForUi, State.Score, newMyPlace);
				
				_needShowLeaderboardAnimation = false;
				_oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
			}
			else
			{
				ui.BuildLeaderboard(LeaderBoardData, State.Score);
			}			
		}

		public bool IsInitScoreCollected()
		{
			return State.Score >= Config.InitRewardScore;
		}
		#endregion
		
		public void Dispose()
		{
			_updateLeaderboardTimer.Dispose();
			Unsubscribe();
		}

		#region Score management

		/// <summary>
		/// Only PROGRESS updates places and the server; State.Score is expected to already include
		/// the win.
		/// </summary>
		public void OnWin()
		{
			var state = GetTOFlowState();			
			if (state == TOFlowState.STATE_RESULTS)
				return;

			if (state == TOFlowState.STATE_INIT)
				return;			
			
			RecalculatePlaces();
			UpdateMyScoreOnServer();
		}

		public int GetMyPlaceInLeaderBoard()
		{
			if (!IsLeaderboardDownloaded())
				return -1;

			var myData = GetMyLeaderBoardItemData(LeaderBoardData);
			// Returns -1 when no board is cached or when Index matches no row.
			return myData?.Place ?? -1;
		}

		public TournamentReward GetRewardByPlace(int place)
		{
			// Returns the first tier of the current league whose inclusive range holds the place,
			// or null when none does.
			var rewardByPlace = GetCurrentLeague().Rewards.FirstOrDefault(r => r.Contains(place));
			return rewardByPlace;
		}

		void UpdateMyScoreOnServer()
		{
			if (IsTOJoinedOnServer())
			{
				TOHelper.UpdateMyScoreOnServer(State.InternalUserID, State.LeaderboardID, State.Score);
			}
			else
			{
				TOHelper.InsertProgress(_gameSession.PlayerProgress, State);
			}
		}

		void ActualizeMyScoreInLeaderboardData()
		{
			if (!IsLeaderboardDownloaded())
				return;

			var myData = GetMyLeaderBoardItemData(LeaderBoardData);

			if (myData != null)
			{
				//Set animation flag for relative players sorting

				if (!_needShowLeaderboardAnimation)
				{
					// Here the flag only changes from false to true; BuildVisualLeaderboard clears
					// it after animating.
					_needShowLeaderboardAnimation = !(myData.Score == State.Score);
				}
								
				myData.Score = State.Score;
			}			
		}		

		/// <summary>
		/// Checks LeaderBoardData, not the data argument. The loop finds the row at data.Index, so
		/// an Index of -1 or past the end yields null. When Facebook is authenticated it overwrites
		/// that row's Name and PhotoURL with the user's first name and avatar.
		/// </summary>
		LeaderBoardItemData GetMyLeaderBoardItemData(LeaderBoardData data)
		{
			if (!IsLeaderboardDownloaded())
				return null;
			
			for (int i = 0; i < data.Leaderboard.Length; i++)
			{				
				if (data.Index == i)
				{
					var myData = data.Leaderboard[i];

					if (FacebookManager.Instance.IsAuthenticated && FacebookManager.Instance.User != null)
					{
						myData.Name = FacebookManager.Instance.User.FirstName;
						myData.PhotoURL = FacebookManager.Instance.User.GetAvatarUri();
					}

					return myData;
				}
			}

			return null;
		}

		void RecalculatePlaces()
		{
			if (!IsLeaderboardDownloaded())
				return;
			
			ActualizeMyScoreInLeaderboardData();

			// Tied scores share a place, and the next place skips by the group size: scores 300,
			// 200, 200, 100 become places 1, 2, 2, 4.
			var groupedByScore = LeaderBoardData.Leaderboard
				.GroupBy(l => l.Score)
				.OrderByDescending(gr => gr.Key)
				.ToList();

			var place = 1;
			foreach (var playersWithScore in groupedByScore)
			{
				foreach (var player in playersWithScore)
				{
					player.Place = place;
				}

				place += playersWithScore.Count();
			}

			var myItem = GetMyLeaderBoardItemData(LeaderBoardData);			
			// Unlike the sort in BuildVisualLeaderboard, !ReferenceEquals puts the player first
			// among rows with the same place.
			LeaderBoardData.Leaderboard = LeaderBoardData.Leaderboard
				.OrderBy(o => o.Place)
				.ThenBy(o => !ReferenceEquals(o, myItem))
				.ToArray();

			// The sort moved rows, so Index must be re-pointed at the player's row.
			LeaderBoardData.Index = Array.IndexOf(LeaderBoardData.Leaderboard, myItem);

			if (_oldLeaderBoardForUi == null)
			{
				_oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
			}
		}
		#endregion
		
		protected override void OnUiEvent(UIEventBase e)
		{
			if (e is TOLeadeboardDownloaded)
			{
				var tod = (TOLeadeboardDownloaded)e;

				if (tod.ToStateId == State.Id)
				{
					OnLeaderboardDownloaded(tod.TournamentData);
				}
			}
			else
			if (e is TOLeaderWinAnimationEvent)
			{
				// Not filtered by tournament id, so every model in the results flow reacts to this
				// event.
				if (IsResultsFlowState())
				{
					OnResultLeaderBoardAnimationComplete();
				}
			}
			else
			if (e is ShowTOClickedEvent)
			{
				var toClicked = (ShowTOClickedEvent)e;
				if (toClicked.Id == State.Id)
				{
					OnClicked();
				}
			}
		}
		
		void OnLeaderboardDownloaded(TournamentData data)
		{
			if (IsResultsFlowState())
			{
				_leaderboardUpdatedInResultPeriod = true;
			}
			
			if (!IsTOJoinedOnServer())
			{
				// Stores the server ids so later calls use GetLeaderboard and
				// UpdateMyScoreOnServer instead of InsertProgress.
				_gameSession.CommandProcessor.TryExecute(new SetTOLeaderboardCommand(State.Id, data.internalUserID, data.leaderboardID));
			}
			
			LeaderBoardData = data.GetData();

			var myItemData = GetMyLeaderBoardItemData(LeaderBoardData);
			if (myItemData != null)
			{
				// The server score is only ever raised: local 500 over server 450 pushes 500,
				// while a higher server value is kept.
				if (State.Score > myItemData.Score)
				{
					TOHelper.UpdateMyScoreOnServer(data.internalUserID, data.leaderboardID, State.Score);

					myItemData.Score = State.Score;
				}
			}

			RecalculatePlaces();
		}

		#region Rewards
		public System.Collections.Generic.List<Reward> GetReward(TournamentRewardTypes type)
		{		
			// Returns an empty list when the current league has no tier of this type.
			var reward = GetCurrentLeague().Rewards.FirstOrDefault(r => r.Id == type);
			if (reward == null)
			{
				return new System.Collections.Generic.List<Reward>();
			}
			
			return reward.GetRewards();
		}

		TournamentLeagueParams GetCurrentLeague()
		{
			// Matches on PlayerProgress.League; when no league matches, it logs an error and
			// returns null.
			var league = Config.Leagues.FirstOrDefault(l => l.Uid == _gameSession.PlayerProgress.League);
			if (league == null)
			{
				Debug.LogError("Uknown league uid: " + _gameSession.PlayerProgress.League);
			}

			return league;
		}

		private Action GetResultVisualActionForLeague()
		{
			return null;
		}

		/// <summary>
		/// Every league gets NONE.
		/// </summary>
		public TOResultLeagueAction GetResultActionForLeague()
		{			
			return TOResultLeagueAction.NONE;
		}

		#endregion
	}
}
