/*
 * Holds the managers, grid, UI and per-level counters for one match-three level, and makes them
 * reachable through a static instance while the level runs. The constructor builds the grid and
 * the managers that depend on it from the level structure, then counts the start boosters and
 * shows and initializes the main UI. FixedUpdate steps game logic, falling, matching and
 * grid-stable checks, while Update steps visuals, input and hints. OnPreDefeat either ends the
 * level or offers the out-of-moves window. The win and lose paths dispatch results built by
 * CreateGameResults from the purchase, ad and trick counters, then open result windows. Dispose
 * clears the static instance.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.Singleton;
using Weldavo.Core.Utils;
using Welrafen.Analytics;
using Welrafen.Bugaga;
using Welrafen.Controllers;
using Welrafen.Controllers.GameService;
using Welrafen.Data;
using Welrafen.Diagnostic;
using Welrafen.Diagnostic.Reporters;
using Welrafen.GD;
using Welrafen.Managers.Social;
using Welrafen.MCMU.GC;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;
using Welrafen.MCMU.Model;
using Welrafen.MCMU.TranslatorManager;
using Welrafen.Purchases;
using Welrafen.Purchases.Core;
using Welrafen.Purchases.PurchasesModels;
using Welrafen.States;
using Welrafen.States.GameStates;
using Welrafen.UI;
using Welrafen.Utils;
using CardBG;
using Comics;
using cpp;
using Events;
using Events.Notification;
using Events.UIEvents;
using Events.UIEvents.AirBalloon;
using Events.UIEvents.Tournaments;
using Facebook.Unity;
using LoadableContent.Core;
using LoadableContent.MagicPouch;
using LoadableContent.StoriesGD;
using LoadableContent.TournamentsGD;
using Match3.ChargingMechanism;
using Match3.Petards;
using Office.CSM;
using Quests;
using Session;
using Shop.Content;
using Shop.Model;
using Shop.Offers;
using Su.Data;
using Town.Management;
using UI.ExitLevelUI;
using UI.ExitLevelUI.SelectLevelUI;
using UI.ExitLevelUI.VictoryUI;
using UI.ExitLevelUI.DefeatUI;
using UI.AskUI;
using UI.AskUI.Models;
using UI.AskUI.Views.Default;
using UI.AskUI.Views.PopupWindow;
using UI.Shop;
using UI.LoginFBUI;
using UI.LevelLoadingUI;
using UI.LevelGoalsUI;
using UI.BoostersUI;
using UI.RestartLevelUI;
using UI.RestartLevelUI.ProlongationProduct;
using UI.OutOfMovesUI;
using UI.OutOfMovesUI.Flags;
using UI.OutOfMovesUI.TricksList;
using UI.Warning;
using UnityEngine;

namespace Match3
{
	public class Core
	{
		/// <summary>
		/// Set by the constructor and cleared by Dispose, so Instance throws whenever no level is
		/// running.
		/// </summary>
		private static Core instance;

		private readonly GameSession _gameSession;
		public readonly Match3ContextBase Match3Context;
		/// <summary>
		/// The same seed feeds the HashRandom source and the game statistics.
		/// </summary>
		public readonly uint _seed;
		public readonly Match3GameStatistics _gameStatistics;
		public readonly IRandom Random;

		public readonly Match3MainUI _mainUi;

		/// <summary>
		/// Reads through to the context on every access, so it needs Match3Context assigned first.
		/// </summary>
		public ILevelStructure LevelStructure => Match3Context.LevelStructure;

		public readonly ResourceManager_test ResourceManager;

		public readonly ChipGeneratorManager ChipGeneratorManager;
		public readonly OnGridStableManagers OnGridStableManagers;
		public readonly TimeBombManager TimeBombManager;

		public readonly Grid Grid;
		public readonly BornManager BornManager;

		public readonly TeleportManager TeleportManager;
		public readonly WallManager WallManager;
		public readonly LowerIngredientManager LowerIngredientManager;
		public readonly IceCreamManager IceCreamManager;
		public readonly JamManager JamManager;
		public readonly BlanketManager BlanketManager;
		public readonly TileManager TileManager;
		public readonly ChargingMechanismManager ChargingMechanismManager;

		public readonly Match3ProcessManager ProcessManager;
		public readonly FallManager FallManager;
		public readonly InputManager InputManager;
		public readonly MatchManager MatchManager;

		public readonly HintManager HintManager;

		public readonly TrickManager TrickManager;
		public readonly TurnsManager TurnsManager;
		public readonly FrameManager FrameManager;
		public readonly GameSounds GameSounds;
		public readonly PetardVisualOrderKeeper PetardVisualOrderKeeper;

		public readonly StartBoostersManager StartBoostersManager;
		public readonly TournamentManager TournamentManager;

		public readonly LevelTasksProgressContainer LevelTasksProgress;

		public readonly TutorialManager TutorialManager;

		private UIPrewarmContainer _uiPrewarmContainer;

		/// <summary>
		/// These counters build up during the level through OnMovesBought, OnMovesAddByAd,
		/// OnTrickUsed and OnStartBoostersUsed, and CreateGameResults copies them into the results.
		/// </summary>
		private int _bonusTimeSpending;
		private int _movesBought;
		private int _movesAddedByAd;
		private bool _extraTurnsModeUsed;
		private bool _gameProlongationUsed;
		private int _tricksUsed;
		private int _tricksUsedFree;
		/// <summary>
		/// Sum of per-unit prices of paid tricks and boosters; see OnTrickUsed for how one unit
		/// price is derived.
		/// </summary>
		private int _trickUsedPrice;
		/// <summary>
		/// Stays NONE until OnPreDefeat stores a reason; CreateGameResults derives cantShuffle and
		/// turnsOver from it.
		/// </summary>
		private DefeatReason _defeatReason = DefeatReason.NONE;
		private bool _defaultBehaviorShowDialog = true;
		/// <summary>
		/// Snapshot of the boosters chosen at level start, which LevelEditor_Restart passes to the
		/// reload.
		/// </summary>
		private List<SelectedStartBooster> _startBoostersOnLevelStart;

		private readonly bool _startedWithExtraLife;
		public readonly bool StartedWithInfiniteLives;

		public DefeatReason DefeatReason
		{
			get { return _defeatReason; }
		}

		public static bool HaveInstance => instance != null;

		public static Core Instance
		{
			get
			{
				if (!HaveInstance)
				{
					throw new Exception("Using Match3Core instance not from Match3 State");
				}

				return instance;
			}
		}

		/// <summary>
		/// Assigns the static instance before anything else, so Instance already works while the
		/// rest of construction runs.
		/// </summary>
		public Core(
			GameSession gameSession,
			Match3ContextBase match3Context,
			uint seed,
			ResourceManager_test resourcesManager,
			UIPrewarmContainer uiPrewarmContainer,
			StartBoostersInfo startBoosters,
			bool startedWithExtraLife,
			bool startedWithInfiniteLives)
		{
			instance = this;

			Random = new HashRandom(seed);

			_gameSession = gameSession;
			Match3Context = match3Context;
			this._seed = seed;
			// Must come after Match3Context is assigned, because LevelStructure reads through the
			// context.
			_gameStatistics = new Match3GameStatistics(LevelStructure.GetLevelInd(), seed);
			ResourceManager = resourcesManager;
			// When no resource manager is passed in, a fresh ResourceManager_test takes its place.
			if (ResourceManager == null)
			{
				ResourceManager = new ResourceManager_test();
			}

			_mainUi = UiManager.GetUI<Match3MainUI>();

			ChipGeneratorManager = new ChipGeneratorManager(LevelStructure);
			OnGridStableManagers = new OnGridStableManagers(LevelStructure);

			TimeBombManager = new TimeBombManager();

			// The grid is built before the managers and helpers below, because they take it or its
			// width and height.
			Grid = new Grid(LevelStructure);

			TutorialManager = new TutorialManager(LevelStructure, gameSession);

			TeleportManager = new TeleportManager(Grid, LevelStructure);
			BornManager = new BornManager(Grid, LevelStructure);

			WallManager = new WallManager(Grid.Width, Grid.Height, LevelStructure);
			JamManager = new JamManager(Grid, LevelStructure);
			TileManager = new TileManager(LevelStructure, Grid.Width, Grid.Height);
			BlanketManager = new BlanketManager(Grid, LevelStructure);

			// Chips, wax and jar spawners are placed after the wall, jam, tile and blanket
			// managers exist and before the lower-ingredient manager is built.
			LevelInitializeHelper.InitializeChips(Grid, LevelStructure);
			LevelInitializeHelper.InitializeWax(Grid, LevelStructure);
			LevelInitializeHelper.InitializeJarsAsSpawners(Grid, LevelStructure);

			LowerIngredientManager = new LowerIngredientManager(Grid, LevelStructure);
			IceCreamManager = new IceCreamManager();

			ChargingMechanismManager = new ChargingMechanismManager(LevelStructure);

			// Runs after the grid has been filled by the initialization helpers above.
			BlanketManager.OnGridCreate();

			// Copies the list, so later changes to startBoosters.selectedBoosters do not alter
			// what a restart uses.
			_startBoostersOnLevelStart = new List<SelectedStartBooster>(startBoosters.selectedBoosters);

			StartBoostersManager = new StartBoostersManager(startBoosters, gameSession);
			// Counts the start boosters into the trick counters right away, reading templates
			// through _gameSession, which is already assigned.
			OnStartBoostersUsed(startBoosters);

			FrameManager = new FrameManager();
			ProcessManager = new Match3ProcessManager();
			FallManager = new FallManager(LevelStructure.IsDiagonalFallAllowed());
			InputManager = new InputManager();
			MatchManager = new MatchManager();

			HintManager = new HintManager();

			TrickManager = new TrickManager(gameSession);
			TurnsManager = new TurnsManager(gameSession, match3Context);

			LevelTasksProgress = new LevelTasksProgressContainer(gameSession.GameData, LevelStructure);

			// The tournament manager receives the active TOModel chosen by a predicate that
			// excludes models in the STATE_RESULTS flow state.
			TournamentManager = new TournamentManager(gameSession, ProcessManager, _gameStatistics,
				match3Context.GetActiveContentModel<TOModel>(model =>
					model.GetTOFlowState() != TOFlowState.STATE_RESULTS));
			// The main UI is fetched or created for the session, then shown and initialized in
			// that order.
			_mainUi = UiManager.GetOrCreateUi<Match3MainUI>(gameSession);
			_mainUi.Show();
			_mainUi.Initialize();

			_uiPrewarmContainer = uiPrewarmContainer;
			// When no prewarmed container is passed in, the windows are prewarmed here;
			// DestroyWindows later destroys whichever container is held.
			if (_uiPrewarmContainer == null)
			{
				_uiPrewarmContainer = PrewarmWindows(gameSession);
			}

			VisualFactory.InitializeCameraPosition();

			GameSounds = new GameSounds(gameSession.SoundController);
			PetardVisualOrderKeeper = new PetardVisualOrderKeeper();

			_startedWithExtraLife = startedWithExtraLife;
			StartedWithInfiniteLives = startedWithInfiniteLives;
		}

		/// <summary>
		/// Static, so a caller can prewarm ahead of time and hand the container to the constructor.
		/// The lives-related windows are prewarmed only when the player has no lives, and the login
		/// window only when Facebook is not yet authenticated.
		/// </summary>
		public static UIPrewarmContainer PrewarmWindows(GameSession gameSession)
		{
			UIPrewarmContainer container = new UIPrewarmContainer();

			container.Prewarm<Match3MainUI>();
			container.Prewarm<Match3TrickUsageHintUI>();

			container.Prewarm<OutOfMovesUI>();
			container.Prewarm<SelectLevelUI>();
			container.Prewarm<VictoryUI>();
			container.Prewarm<DefeatUI>();
			container.Prewarm<LevelGoalsUI>();

			container.Prewarm<ExitLevelUI>();
			container.Prewarm<RestartLevelUI>();

			container.Prewarm<BoostersUI>();

			if (!gameSession.PlayerProgress.LivesState.HasLives())
			{
				if (!FacebookManager.Instance.IsAuthenticated)
					container.Prewarm<LoginFBUI>();

				container.Prewarm<AskLivesUI>();
				container.Prewarm<SendLivesUI>();
			}

			// Prewarming runs here, after every window type has been queued.
			container.InstantPrewarm();
            return container;
		}

		private void DestroyWindows()
		{
			_uiPrewarmContainer.Destroy();
		}

		/// <summary>
		/// After the frame tick, logic processes run first, then falling, then matching, and
		/// grid-stable managers last, each working on the board the previous step left.
		/// </summary>
		public void FixedUpdate()
		{
			FrameManager.FixedUpdate();

			ProcessManager.UpdateLogic();
			FallManager.Update();
			MatchManager.Update();
			OnGridStableManagers.Update();
		}

		/// <summary>
		/// Visual processes update before input is read, and hints update last.
		/// </summary>
		public void Update()
		{
			ProcessManager.UpdateVisual();
			InputManager.Update();

			HintManager.Update();
		}

		
		
		/// <summary>
		/// Dispatches both start events before the start logic process begins, then notifies the
		/// frame manager.
		/// </summary>
		public void StartGame()
		{
			_gameSession.BGSEventDispatcher.DispatchEvent(new GameEvent("GameEvent.START_GAME", LevelStructure));
            _gameSession.BGSEventDispatcher.DispatchEvent(new StartGameEvent("StartGameEvent.START", Match3Context));

			ProcessManager.StartLogicProcess(new StartGame_LogicProcess(_gameSession));

			FrameManager.OnStartGame();
			
		}

		/// <summary>
		/// Destroys the windows and clears the static instance before disposing resources, the main
		/// UI, the tournament manager and the statistics.
		/// </summary>
		public void Dispose()
		{
			DestroyWindows();

			instance = null;

			ResourceManager.Dispose();

			_mainUi.Destroy();

			TournamentManager.Dispose();
			_gameStatistics.Dispose();
		}

		/// <summary>
		/// Forwards one move to turns, grid-stable managers, time bombs and the tutorial, and hides
		/// any visible hint.
		/// </summary>
		public void OnMoveMade()
		{
			TurnsManager.OnMoveMade();
			OnGridStableManagers.OnMoveMade();
			TimeBombManager.OnMoveMade();

			HintManager.HideHint();
			TutorialManager.OnMoveMade();
		}

		public void OnGui()
		{
			ProcessManager.OnGui();
			GUILayout.Label(InputManager.IsActive.ToString());
		}

		/// <summary>
		/// Removes the bot, notifies the tournament manager, hides the hint and stores the reason
		/// for CreateGameResults.
		/// </summary>
		public void OnPreDefeat(DefeatReason reason)
		{
			Bot.DestroyBot();

			TournamentManager.OnPredefeat();

			HintManager.HideHint();

			_defeatReason = reason;

			// With no available moves the level goes straight to the loss path; any other reason
			// opens the out-of-moves window, passing how many times the level was continued and
			// how many of those were by ad.
			if (reason == DefeatReason.NO_AVAILABLE_MOVES)
			{
				GameSounds.PlaySound(AudioClipName.loss_defeat);
				GameFinishedPlayerLose();
			}
			else
			{
				UiManager
					.GetOrCreateUi<OutOfMovesUI>(_gameSession)
					.Initialize(
						Match3Context,
						reason,
						TurnsManager.ContinuedTimes,
						TurnsManager.ContinuedByAdTimes)
					.ShowWindow();

				// A bomb explosion plays the timer loss sound; other reasons play the buy-moves
				// sound.
				if (reason == DefeatReason.BOMB_EXPLODE)
				{
					GameSounds.PlaySound(AudioClipName.loss_timer);
				}
				else
				{
					GameSounds.PlaySound(AudioClipName.loss_buy_moves);
				}
			}
		}

		/// <summary>
		/// Marks the statistics as lost and dispatches the loss event with results built for a
		/// loss. The defeat window's callback records the event chain, tells each active LCModel
		/// about the loss and exits the match-three context, but the air-balloon state is updated
		/// right away, not in that callback.
		/// </summary>
		public void GameFinishedPlayerLose()
		{
			_gameStatistics.GameResultState = Match3GameResult.PlayerLose;

			_gameSession.BGSEventDispatcher.DispatchEvent(new GameFinishedEvent("GameFinishedEvent.LOOSE", Match3Context, CreateGameResults(false)));
            UIEventManager.OnEvent(new GameFinishEvent("GameFinishEvent.LOSS"));

            GameSounds.PlaySound(AudioClipName.loss_defeat);

			UiManager
				.GetOrCreateUi<DefeatUI>(_gameSession)
				.Initialize(() =>
				{
					AddToChain(false);
					foreach (var contentModel in Match3Context.GetActiveContentModels<LCModel>())
						contentModel.OnLevelLoss(Match3Context);
					
					_gameSession.Match3ContextKeeper.Current.ExitMatch3();
				})
				.ShowWindow();

			if (Match3Context.Type == Match3ContextType.AirBalloon)
				_gameSession.PlayerProgress.AirBalloonState.OnLose();
		}
		
		/// <summary>
		/// Passes the session's event chain, the outcome and the context to
		/// EventChainAggregator.FromMatch3.
		/// </summary>
		public void AddToChain(bool isWin)
		{
			EventChainAggregator.FromMatch3(
				_gameSession.EventChainManager.EventsChain,
				_gameSession,
				isWin,
				Match3Context);
		}

		/// <summary>
		/// When the context allows an air-balloon warning, that warning opens first and closing it
		/// leads on to ShowWarning; otherwise ShowWarning runs directly.
		/// </summary>
		public void TryShowAirBalloonWarning(GameSession gameSession,
			UIEventsContainer onContinue, UIEventsContainer onClose, Action onInvalid)
		{
			if (Instance.Match3Context.CanShowAirBalloonWarning())
			{
				var onCloseAirBalloonWarning = new UIEventsContainer(new ActionEvent(() =>
				{
					ShowWarning(gameSession, onContinue, onClose, onInvalid);
				}));
				var @event = new OpenAirBalloonWarningUIEvent(onContinue, onCloseAirBalloonWarning);
				UIEventManager.OnEvent(@event);
			}
			else
			{
				ShowWarning(gameSession, onContinue, onClose, onInvalid);
			}
		}

		/// <summary>
		/// Collects warning entries and opens WarningUI only when at least one exists; with none it
		/// invokes onInvalid, which may be null.
		/// </summary>
		private void ShowWarning(GameSession session, UIEventsContainer onSuccess, UIEventsContainer onFailure, Action onInvalid)
		{
			var warningModels = new List<WarningUIModel>();

			var tournament = Instance.TournamentManager.Model;
			if (tournament != null)
			{
				int delta = TOHelper.GetTOScoreDelta(tournament, Instance._gameStatistics);
				// A tournament entry is added only for a positive score delta; Boosters
				// tournaments use 0 and "bonus", and other tournaments use 1 and "color".
				if (delta > 0)
				{
					warningModels.Add(new WarningUIModel(new TournamentModuleInjection(tournament, delta),
						tournament.TournamentType == TOTournamentType.Boosters ? 0 : 1,
						tournament.TournamentType == TOTournamentType.Boosters ? "bonus" : "color"));
				}
			}

			var magicPouchModel = Match3Context.GetActiveContentModel<MagicPouchModel>();
			if (magicPouchModel != null && magicPouchModel.Warning)
				warningModels.Add(new WarningUIModel(new MagicPouchModuleInjection(magicPouchModel, magicPouchModel.CurrentRewards, "MagicPouchWarning", "root"), 1, "pouch"));

			if (warningModels.Count > 0)
			{
				UiManager
					.GetOrCreateUi<WarningUI>(session)
					.Initialize(warningModels, onSuccess, onFailure)
					.ShowWindow();
			}
			else
			{
				onInvalid?.Invoke();
			}
		}

		/// <summary>
		/// Only Normal levels show dialogues; when the game data holds none for the current level
		/// index, no command runs.
		/// </summary>
		private void AddDialogues()
		{
			if (Match3Context.Type != Match3ContextType.Normal) return;
			
			int index = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
			List<DialogueContainer> dialogues = _gameSession.GameData.GetDialogues(index);
			if (!dialogues.Any())
				return;
			
			// Only the container indexes go to ShowDialogueCommand.
			List<int> indexes = dialogues.Select((container, i) => container.Index).ToList();
			_gameSession.CommandProcessor.Execute(new ShowDialogueCommand(indexes));
		}

		/// <summary>
		/// Tells each active LCModel about the win, marks the statistics, saves progress and
		/// dispatches the win event with results before the finish command and unlock event run.
		/// </summary>
		public void GameFinishedPlayerWin()
		{
			foreach (var contentModel in Match3Context.GetActiveContentModels<LCModel>())
				contentModel.OnLevelWin(Match3Context);
			
			_gameStatistics.GameResultState = Match3GameResult.PlayerWin;
			_gameSession.PlayerProgress.SavePlayerProgress();

			_gameSession.BGSEventDispatcher.DispatchEvent(new GameFinishedEvent("GameFinishedEvent.WIN", Match3Context, CreateGameResults(true)));

			if (Match3Context.Type == Match3ContextType.Normal)
			{
				WinLevelTracker.OnLevelWin(_gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
            }

			// Level index 0 also logs the first-session funnel step, and only in the first
			// session, and dispatches the first-level-finished loading event.
			if (LevelStructure.GetLevelInd() == 0)
			{
				if (_gameSession.firstSession)
					AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.FirstLevelFinished));

				_gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("first_level_finished", ""));
			}

			_gameSession.CommandProcessor.Execute(new FinishMatch3Command(_gameStatistics, Match3Context,
				_startedWithExtraLife, StartedWithInfiniteLives));

			_gameSession.BGSEventDispatcher.DispatchEvent(new GameFinishedEvent("GameFinishedEvent.UNLOCK", Match3Context));
            PlayerProgress.StateChanged();

			// A positive tournament score delta opens the tournament completion window with the
			// victory window chained after it; otherwise the victory window opens directly.
			var model = TournamentManager.Model;
			int delta = 0;
			if (model != null)
				delta = TOHelper.GetTOScoreDelta(model, _gameStatistics);
			if (delta > 0)
				UIEventManager.OnEvent(new OpenTournamentLevelCompleteUIEvent(delta, model, new UIEventsContainer(new List<UIEventBase>() { new OpenVictoryWindowEvent(Match3Context) })));
			else UIEventManager.OnEvent(new OpenVictoryWindowEvent(Match3Context));
			GameSounds.PlaySound(AudioClipName.win);

			AddDialogues();

			if (Match3Context.Type == Match3ContextType.Normal)
			{
				_gameSession.PlayerProgress.StartBoosterSuggest.OnWin(_gameSession.PlayerProgress);

				int index = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
				// Here index already points past the won level, as the note below says. For
				// example, with index 20 the house reward comes from the previous world if 20 is
				// the first level of the current world, otherwise from the current world, and the
				// building index is taken for level 19.
				if (index % 10 == 0)
				{
					WorldsMapping.World world;
					//world.FirstIndex == index doesn't work here level's index increment earlier.
					if (index == SOSingleton<WorldsMapping>.I.GetFirstLevelIndexOfCurrentWorld(index))
						world = SOSingleton<WorldsMapping>.I.GetPreviousWorld(_gameSession.PlayerProgress.Match3ProgressState);
					else
						world = SOSingleton<WorldsMapping>.I.GetWorld(_gameSession.PlayerProgress.Match3ProgressState);
					
					var reward = _gameSession.GameData.GetRewardForHouse(world.Index, SOSingleton<WorldsMapping>.I.GetBuildingIndex(index - 1));
					RewardHelper.ApplyRewards(_gameSession.PlayerProgress, _gameSession.GameData, reward);
				}
					
				// When the new index starts a world, the comics flag is reset and progress is
				// saved at once.
				if (SOSingleton<WorldsMapping>.I.GetFirstLevelIndexOfCurrentWorld(index) == index)
				{
					_gameSession.PlayerProgress.ComicsState.CurrentComicsCompleted = false;
					_gameSession.PlayerProgress.SavePlayerProgress();
				}
					
				// index - 1 is the level just won. If it grants a free booster and the player
				// holds fewer than StartAmount, the gap is passed to SetDelta; for example,
				// StartAmount 3 with 1 held passes 2.
				var startBooster = StartBoostersInfo.GetFreeBoosterOnLevel(
					index - 1,
					_gameSession.GameData,
					Match3Context.CanShowBoostersTutorial);
				if (startBooster != StartBoosterType.invalid)
				{
					var template = _gameSession.GameData.GetBoosterTemplate(startBooster);
					int count = _gameSession.PlayerProgress.Items.GetItemCount(template.ItemId);
					if (count < template.StartAmount)
					{
						int delta2 = template.StartAmount - count;
						_gameSession.PlayerProgress.Items.SetDelta(template.ItemId, delta2);
					}
				}

				_gameSession.ContentManager.GetModel<StoryModel>()?.OnWinFromSaga();
				_gameSession.PlayerProgress.ActualizeABTests();
			}
			else if (Match3Context.Type == Match3ContextType.AirBalloon)
			{
				_gameSession.PlayerProgress.AirBalloonState.OnWin();
			}
				
			// Saves progress again so the Normal or AirBalloon updates above are stored before the
			// finish UI event.
			_gameSession.PlayerProgress.SavePlayerProgress();
			UIEventManager.OnEvent(new GameFinishEvent("GameFinishEvent.WIN"));
		}

		/// <summary>
		/// Adds the moves to the moves bought and the price to _bonusTimeSpending, and marks both
		/// extra turns and prolongation as used.
		/// </summary>
		public void OnMovesBought(int movesCount, int price)
		{
			_movesBought += movesCount;
			_bonusTimeSpending += price;
			_extraTurnsModeUsed = true;
			_gameProlongationUsed = true;
		}

		public void OnMovesAddByAd(int movesCount)
		{
			_movesAddedByAd += movesCount;
			_extraTurnsModeUsed = true;
			_gameProlongationUsed = true;
		}

		/// <summary>
		/// A free use only counts. A paid use adds a per-unit price, using integer division of the
		/// offer price by the first reward's count: price 90 for 3 items adds 30, and price 100 for
		/// 3 adds 33.
		/// </summary>
		public void OnTrickUsed(string trickId, bool isTrickUsageFree)
		{
			if (isTrickUsageFree)
			{
				_tricksUsedFree++;
			}
			else
			{
				_tricksUsed++;

				var template = _gameSession.GameData.GetTrickTemplate(trickId);
				var offerTemplate = _gameSession.GameData.GetShopOfferTemplate(template.ShopOfferId);

				_trickUsedPrice += offerTemplate.Price.Count / offerTemplate.Rewards[0].Count;
			}
		}

		/// <summary>
		/// Applies the same free-or-paid counting as OnTrickUsed to each selected start booster,
		/// reading the price through the booster template's shop offer.
		/// </summary>
		public void OnStartBoostersUsed(StartBoostersInfo boosters)
		{
			foreach (SelectedStartBooster boost in boosters.selectedBoosters)
			{
				if (boost.isFree)
				{
					_tricksUsedFree++;
				}
				else
				{
					_tricksUsed++;
						
					var template = _gameSession.GameData.GetBoosterTemplate(boost.type);
					var offerTemplate = _gameSession.GameData.GetShopOfferTemplate(template.ShopOffer);

					_trickUsedPrice += offerTemplate.Price.Count / offerTemplate.Rewards[0].Count;
				}
			}
		}

		/// <summary>
		/// timeSpent is set to 0 here. Only the first two tasks, indexes 0 and 1, feed destroyLeft
		/// and the per-task percents.
		/// </summary>
		public Match3GameResults CreateGameResults(bool isWin)
		{
			var results = new Match3GameResults(LevelStructure, isWin);

			results.bonusTimeSpending = _bonusTimeSpending;
			results.cantShuffle = _defeatReason == DefeatReason.NO_AVAILABLE_MOVES;
			results.extraTurnsModeUsed = _extraTurnsModeUsed;
			results.gameProlongationUsed = _gameProlongationUsed;
			results.movesBought = _movesBought;
			results.movesAddedByAd = _movesAddedByAd;
			results.showDialog = _defaultBehaviorShowDialog;
			results.timeSpent = 0;
			results.tricksUsed = _tricksUsed;
			results.tricksUsedFree = _tricksUsedFree;
			results.tricksUsedPrice = _trickUsedPrice;
			results.turnsLeft = TurnsManager.Turns;
			results.turnsOver = _defeatReason == DefeatReason.NO_TURNS;
			// Moves used count bought and ad moves as well: a level with 20 moves, 5 bought, none
			// by ad and 3 left gives 20 - 3 + 5 + 0 = 22.
			results.turnsUsed = LevelStructure.GetMovesCount() - TurnsManager.Turns + _movesBought + _movesAddedByAd;

			results.destroyLeft1 = LevelTasksProgress.GetDestroyLeft(0);
			results.destroyLeft2 = LevelTasksProgress.GetDestroyLeft(1);
			results.destroyLeft = results.destroyLeft1 + results.destroyLeft2;

			results.percentsCompleted1 = LevelTasksProgress.GetPercentComplete(0);
			results.percentsCompleted2 = LevelTasksProgress.GetPercentComplete(1);
			results.percentsCompleted = LevelTasksProgress.GetPercentComplete();

			return results;
		}

		/// <summary>
		/// Reloads the level scene through LevelLoaderState with a prewarm state for the same
		/// context and the boosters recorded at level start.
		/// </summary>
		public void LevelEditor_Restart()
		{
			var startBoostersInfo = new StartBoostersInfo();
			startBoostersInfo.selectedBoosters = _startBoostersOnLevelStart;

			_gameSession.FSM.SetState(new LevelLoaderState(_gameSession, new Match3PrewarmState(Utils.UIPath.FromType<LevelLoadingUI>(), _gameSession, Instance.Match3Context, startBoostersInfo), "Match3Scene", false));
		}

		public bool IsStartedWithInfiniteLives()
		{
			return StartedWithInfiniteLives;
		}

		/// <summary>
		/// Hands the request to the current task's selector in LevelTasksProgress.
		/// </summary>
		public PetardTargetSelectorBase GetPetardTargetSelector(IPoint pos, bool canSelectPetard)
		{
			return LevelTasksProgress.GetCurPetardTargetSelector(pos, canSelectPetard);
		}
	}
}
