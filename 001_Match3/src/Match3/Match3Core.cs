/*
 * Runs one match-3 level. M3Core is a static singleton: its constructor builds the grid and every
 * board-mechanic manager from the level structure. Per-frame calls then drive those managers, it
 * counts purchases and trick use, and on win or loss it packs results, dispatches session events,
 * updates player progress and opens the end-of-level UI. Match3ProcessManager schedules the game
 * logic: it runs logic processes, starts delayed ones by frame count, spawns timed children,
 * chains successive and next processes, and keeps paired visual processes until they finish.
 * Expected order is construct, StartGame, FixedUpdate/Update each frame, then Dispose, which
 * clears the singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.Events;
using Welrafen.Analytics;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.AirBalloon;
using Events.UIEvents.Match3;
using LoadableContent.Confectum;
using LoadableContent.Confectum.UI;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI.Tournament;
using LoadableContent.MagicPouch;
using LoadableContent.MagicPouch.UI;
using LoadableContent.Story;
using LoadableContent.Tournament;
using LoadableContent.Tournament.UI;
using Town;
using Town.Management;
using UI.LevelLoadingUI;
using UI.Warning;
using UnityEngine;
using Utils;

namespace Match3 {
  /// <summary>
  /// The constructor assigns the static instance and Dispose sets it back to null. A second
  /// construction simply overwrites the reference.
  /// </summary>
  public class M3Core {
    private static M3Core instance;

    public static M3Core Instance {
      get {
        // Callers that may run outside a level must test HaveInstance first, because this getter
        // throws instead of returning null.
        if (!HaveInstance) {
          throw new Exception("Using Match3Core instance not from Match3 State");
        }

        return instance;
      }
    }

    public static bool HaveInstance => instance != null;

    private readonly GameSession _gameSession;
    public readonly Match3ContextBase Match3Context;
    /// <summary>
    /// The same seed feeds Random and the statistics object, so all three hold one value for the
    /// level.
    /// </summary>
    public readonly uint _seed;
    public readonly Match3GameStatistics _gameStatistics;

    public readonly IRandom Random;
    public Match3MainUI _mainUi;

    public static Match3Resources Match3Resources;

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

    public ILevelStructure LevelStructure => Match3Context.LevelStructure;
    public DefeatReason DefeatReason => _defeatReason;

    /// <summary>
    /// Stays NONE until OnPreDefeat stores a reason. CreateGameResults derives cantShuffle and
    /// turnsOver from it, so a win reports both as false.
    /// </summary>
    private DefeatReason _defeatReason = DefeatReason.NONE;
    /// <summary>
    /// Nothing here reassigns this, so every result built by CreateGameResults carries showDialog =
    /// true.
    /// </summary>
    private bool _defaultBehaviorShowDialog = true;

    /// <summary>
    /// These counters only grow during the level, through OnMovesBought, OnMovesAddByAd,
    /// OnTrickUsed and OnStartBoostersUsed, and are copied into the results when the game ends.
    /// </summary>
    private int _bonusTimeSpending;
    private int _movesBought;
    private int _movesAddedByAd;
    private bool _extraTurnsModeUsed;
    private bool _gameProlongationUsed;
    private int _tricksUsed;
    private int _tricksUsedFree;
    private int _trickUsedPrice;
    /// <summary>
    /// Holds a copy of the boosters chosen at start, so LevelEditor_Restart can reload the level
    /// with the same selection.
    /// </summary>
    private List<StartBooster> _startBoostersOnLevelStart;
    private readonly bool _startedWithExtraLife;
    public readonly bool StartedWithInfiniteLives;

    public M3Core(GameSession gameSession, Match3ContextBase match3Context, uint seed, ResourceManager_test resourcesManager, UIPrewarmContainer uiPrewarmContainer, StartBoostersInfo startBoosters, bool startedWithExtraLife, bool startedWithInfiniteLives) {
      // The instance is published before any manager is built, so managers constructed below can
      // already reach M3Core.Instance. The order after that matters: Grid must exist before the
      // managers that take it, and the chip, wax and jar setup below runs only after teleports,
      // walls, jam, tiles and blankets are in place.
      instance = this;

      Random = new HashRandom(seed);
      _gameSession = gameSession;
      Match3Context = match3Context;
      _seed = seed;
      _gameStatistics = new Match3GameStatistics(LevelStructure.GetLevelInd(), seed);

      ResourceManager = resourcesManager;
      // A missing resource manager is replaced with a fresh one, so Dispose can call
      // ResourceManager.Dispose without a null check.
      if (ResourceManager == null) {
        ResourceManager = new ResourceManager_test();
      }
      // This is only the initial HUD reference. The CreateMatch3HUD callback below replaces it
      // with the UI the context creates.
      _mainUi = UiManager.GetUI<Match3MainUI>(false);

      ChipGeneratorManager = new ChipGeneratorManager(LevelStructure);
      OnGridStableManagers = new OnGridStableManagers(_gameSession, LevelStructure);
      TimeBombManager = new TimeBombManager();
      Grid = new Grid(LevelStructure);
      TutorialManager = new TutorialManager(LevelStructure, gameSession);
      TeleportManager = new TeleportManager(Grid, LevelStructure);
      BornManager = new BornManager(Grid, LevelStructure);
      WallManager = new WallManager(Grid.Width, Grid.Height, LevelStructure);
      JamManager = new JamManager(Grid, LevelStructure);
      TileManager = new TileManager(LevelStructure, Grid.Width, Grid.Height);
      BlanketManager = new BlanketManager(Grid, LevelStructure);
      // Chips, wax and jar spawners are filled in after the grid and the board mechanics exist.
      // LowerIngredientManager is built after this, so it sees the filled grid.
      LevelInitializeHelper.InitializeChips(Grid, LevelStructure);
      LevelInitializeHelper.InitializeWax(Grid, LevelStructure);
      LevelInitializeHelper.InitializeJarsAsSpawners(Grid, LevelStructure);
      LowerIngredientManager = new LowerIngredientManager(Grid, LevelStructure);
      IceCreamManager = new IceCreamManager();
      ChargingMechanismManager = new ChargingMechanismManager(LevelStructure);

      // Runs after the grid has been filled with chips.
      BlanketManager.OnGridCreate();

      // Copied into a new list, so later changes to the caller's booster list do not change what a
      // restart replays.
      _startBoostersOnLevelStart = new List<StartBooster>(startBoosters.selectedBoosters);
      ConfectumModel confectumModel = match3Context.GetActiveContentModel<ConfectumModel>();
      StartBoostersManager = new StartBoostersManager(gameSession, this, startBoosters, confectumModel);

      // Counts the chosen start boosters into the trick counters before any move is made. It needs
      // _gameSession and Match3Context, which are already set at this point.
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
      // Only a tournament model whose status is not Result is handed to the manager. Code later
      // reads TournamentManager.Model with a null check.
      TournamentManager = new TournamentManager(ProcessManager, match3Context.GetActiveContentModel<TournamentModel>(model => model.Status != TournamentStatus.Result));

      // The callback swaps in the context-created HUD and both shows and initializes it. Until it
      // runs, _mainUi still points at the UI fetched earlier.
      match3Context.CreateMatch3HUD(ui => {
        _mainUi = ui;
        _mainUi.Show();
        _mainUi.Initialize();
      });

      _uiPrewarmContainer = uiPrewarmContainer;
      // When no prewarmed container is passed in, one is taken from the context. DestroyWindows
      // then always has a container to destroy.
      if (_uiPrewarmContainer == null) {
        _uiPrewarmContainer = PrewarmWindows(Match3Context);
      }

      VisualFactory.InitializeCameraPosition();
      GameSounds = new GameSounds(gameSession.SoundController);
      PetardVisualOrderKeeper = new PetardVisualOrderKeeper();
      _startedWithExtraLife = startedWithExtraLife;
      StartedWithInfiniteLives = startedWithInfiniteLives;
    }

    public static UIPrewarmContainer PrewarmWindows(Match3ContextBase context) {
      return context.GetMatch3PrewarmContainer();
    }

    private void DestroyWindows() {
      _uiPrewarmContainer.Destroy();
    }

    /// <summary>
    /// The frame counter advances first, so delayed processes are compared against the current
    /// frame. Logic processes then run before falling, matching and the grid-stable checks in the
    /// same fixed step.
    /// </summary>
    public void FixedUpdate() {
      FrameManager.FixedUpdate();
      ProcessManager.UpdateLogic();
      FallManager.Update();
      MatchManager.Update();
      OnGridStableManagers.Update();
    }

    /// <summary>
    /// Per rendered frame, only visual processes, input and hints are updated. Board logic stays in
    /// FixedUpdate.
    /// </summary>
    public void Update() {
      ProcessManager.UpdateVisual();
      InputManager.Update();
      HintManager.Update();
    }

    /// <summary>
    /// Two start events are dispatched before the context's start-level process enters the
    /// scheduler. The frame manager is told last.
    /// </summary>
    public void StartGame() {
      _gameSession.BGSEventDispatcher.DispatchEvent(new GameEvent("GameEvent.START_GAME", LevelStructure));
      _gameSession.BGSEventDispatcher.DispatchEvent(new StartGameEvent("StartGameEvent.START", Match3Context));
      LogicProcessBase process = Match3Context.GetStartLevelProcess();
      ProcessManager.StartLogicProcess(process);
      FrameManager.OnStartGame();
    }

    /// <summary>
    /// Clears the singleton after the windows are gone. Any later Instance access throws, and
    /// HaveInstance reports false.
    /// </summary>
    public  void Dispose() {
      DestroyWindows();
      instance = null;
      ResourceManager.Dispose();
      _mainUi.Destroy();
      TournamentManager.Dispose();
      _gameStatistics.Dispose();
    }

    /// <summary>
    /// Fans one player move out to turns, grid-stable managers, time bombs, hints and tutorial, in
    /// that order.
    /// </summary>
    public void OnMoveMade() {
      TurnsManager.OnMoveMade();
      OnGridStableManagers.OnMoveMade();
      TimeBombManager.OnMoveMade();
      HintManager.HideHint();
      TutorialManager.OnMoveMade();
    }

    public void OnGui() {
      ProcessManager.OnGui();
      GUILayout.Label($"{InputManager.IsActive}");
    }

    /// <summary>
    /// Stores the reason for CreateGameResults. With NO_AVAILABLE_MOVES the game goes straight to a
    /// loss. Every other reason opens the out-of-moves UI with the continue counts instead, so the
    /// player can still go on.
    /// </summary>
    public void OnPreDefeat(DefeatReason reason) {
      Bot.DestroyBot();
      HintManager.HideHint();
      _defeatReason = reason;
      OnGridStableManagers.SpoonHighlightManager.DisableHighlight();
      UIEventManager.OnEvent(new DisableLastMovesAnimation());
      if (reason == DefeatReason.NO_AVAILABLE_MOVES) {
        GameSounds.PlaySound(AudioClipName.loss_defeat);
        GameFinishedPlayerLose();
      } else {
        Match3Context.OpenOutOfMovesUI(_defeatReason, TurnsManager.ContinuedTimes, TurnsManager.ContinuedByAdTimes);
        // BOMB_EXPLODE plays the timer loss sound; any other non-shuffle reason plays the
        // buy-moves sound.
        if (reason == DefeatReason.BOMB_EXPLODE) {
          GameSounds.PlaySound(AudioClipName.loss_timer);
        }
        else {
          GameSounds.PlaySound(AudioClipName.loss_buy_moves);
        }
      }
    }

    /// <summary>
    /// Marks the statistics as a loss and builds results with isWin false, then dispatches the loss
    /// events. Leaving the level either happens at once or waits for the context's loss flow.
    /// </summary>
    public void GameFinishedPlayerLose(bool instantLoose = false) {
      _gameStatistics.GameResultState = Match3GameResult.PlayerLose;
      var results = CreateGameResults(false);

      _gameSession.BGSEventDispatcher.DispatchEvent(new GameFinishedEvent("GameFinishedEvent.LOOSE", Match3Context, results));
      UIEventManager.OnEvent(new GameFinishEvent("GameFinishEvent.LOSS"));

      GameSounds.PlaySound(AudioClipName.loss_defeat);

      // Records the loss in the event chain, tells every active content model, then exits match-3
      // through the session's context keeper. It reads Instance, so it must run before Dispose
      // clears the singleton.
      Action endGame = () => {
        Instance.AddToChain(false);
        foreach (var content in Match3Context.GetActiveContentModels<LoadableContent.Core.LCModel>()) {
          content.OnLevelLoss(Match3Context);
        }

        _gameSession.Match3ContextKeeper.Current.ExitMatch3();
      };
      
      // Some loses are prevented from showing the next life screen, e.g. airballoon.
      // In such cases, we also interested in instantly closing the match3 screen.
      if (instantLoose) {
        endGame();
      }
      else {
        // The default path waits for the context's OnGameLoose callback before ending the game.
        Match3Context.OnGameLoose(() => {
          endGame();
        });
      }

      // The air-balloon state is told about the loss right away, even when endGame is still
      // waiting on the callback above.
      if (Match3Context.Type == Match3ContextType.AirBalloon)
        _gameSession.PlayerProgress.AirBalloonState.OnLose();
    }

    public void AddToChain(bool isWin) {
      EventChainAggregator.FromMatch3(_gameSession.EventChainManager.EventsChain, _gameSession, isWin, Match3Context);
    }

    /// <summary>
    /// When the context allows it, the air-balloon warning is shown first. Its failure path falls
    /// through to ShowWarning with the caller's original continue and close containers. Otherwise
    /// ShowWarning runs directly.
    /// </summary>
    public void TryShowAirBalloonWarning(GameSession gameSession, UIEventsContainer onContinue, UIEventsContainer onClose, Action onInvalid) {
      if (Instance.Match3Context.CanShowAirBalloonWarning()) {
        var onFailure = new UIEventsContainer(new ActionEvent(
            () => {
              ShowWarning(gameSession, onContinue, onClose, onInvalid);
            }
          )
        );
        
        UIEventManager.OnEvent(new OpenAirBalloonWarningUIEvent(onContinue, onFailure));
      }
      else {
        ShowWarning(gameSession, onContinue, onClose, onInvalid);
      }
    }
    
    /// <summary>
    /// Collects one warning model per content that would lose something on leaving. If none apply,
    /// onInvalid runs instead of any window.
    /// </summary>
    private void ShowWarning(GameSession session, UIEventsContainer onSuccess, UIEventsContainer onFailure, Action onInvalid) {
      List<WarningUIModel> models = new List<WarningUIModel>();

      TournamentModel tournament = Instance.TournamentManager.Model;

      if (tournament != null) {
        int warningScore = tournament.GetTOScoreDelta(Instance._gameStatistics);
        // A positive score delta adds a warning. Bonus tournaments pass 0 and "bonus", all others
        // pass 1 and "color". The expedition variant is used while an expedition model is active.
        if (warningScore > 0) {
          if (Match3Context.GetActiveContentModel<ExpeditionModel>() != null) {
            models.Add(new WarningUIModel(
              new ExpeditionsTournamentWarningInjection(tournament, warningScore),
              tournament.IsBonusType ? 0 : 1, tournament.IsBonusType ? "bonus" : "color"));
          }
          else {
            models.Add(new WarningUIModel(
              new TournamentWarningInjection(tournament, warningScore),
              tournament.IsBonusType ? 0 : 1, tournament.IsBonusType ? "bonus" : "color"));
          }
        }
      }

      var magicPouchModel = Match3Context.GetActiveContentModel<MagicPouchModel>();
      // The property pattern matches only a non-null model whose Warning is true.
      if (magicPouchModel is {Warning: true}) {
        models.Add(new WarningUIModel(
          new MagicPouchWarningInjection(magicPouchModel, "MagicPouchWarning", "root"),
          1,
          "pouch")
        );
      }

      var confectumModel = Match3Context.GetActiveContentModel<ConfectumModel>();
      // The property pattern matches only a non-null model with Tier above zero.
      if (confectumModel is {Tier: > 0}) {
        models.Add(new WarningUIModel(
          new ConfectumWarningInjection(confectumModel, "ConfectumWarning", "root"),
          1,
          "confectum")
        );
      }

      if (models.Count > 0) {
        // Inserting at index 0 makes content models hear about the loss before any of the caller's
        // failure events run. This changes the container the caller passed in.
        onFailure.Events.Insert(0,
          new ActionEvent(() => {
            foreach (var content in Match3Context.GetActiveContentModels<LoadableContent.Core.LCModel>()) {
              content.OnLevelLoss(Match3Context);
            }
          })
        );

        ExpeditionModel expeditionModel = Match3Context.GetActiveContentModel<ExpeditionModel>();
        // With an active expedition the expedition's own warning UI is used and the generic
        // WarningUI below is skipped.
        if (expeditionModel != null) {
          expeditionModel.UIHelper.GetTournamentWarningUI(ui => {
            ui.Initialize(
              expeditionModel,
              models,
              onSuccess,
              onFailure
            );
            ui.ShowWindow();
          });
          return;
        }

        var ui = UiManager.GetOrCreateUi<WarningUI>(session);

        ui.Initialize(models, onSuccess, onFailure);
        ui.ShowWindow();
      }
      else {
        onInvalid?.Invoke();
      }
    }

    private void AddDialogues() {
      // Dialogues exist only for the default level flow. Other context types return at once, as
      // does a level that has no dialogues.
      if (Match3Context.Type != Match3ContextType.Default) return;

      var currentLevelIndex = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
      var dialogues = _gameSession.GameData.GetDialogues(currentLevelIndex);

      if (!dialogues.Any()) return;

      // Only each container's Index is kept. The Select position argument is unused.
      var list = dialogues.Select((container, i) => container.Index).ToList();
      _gameSession.CommandProcessor.Execute(new ShowDialogueCommand(list));
    }

    /// <summary>
    /// Content models learn of the win first, and the statistics are marked and progress saved
    /// before results are built. The finish command then runs before the unlock event is
    /// dispatched.
    /// </summary>
    public void GameFinishedPlayerWin() {
      OnGridStableManagers.SpoonHighlightManager.DisableHighlight();
      
      foreach (var content in Match3Context.GetActiveContentModels<LoadableContent.Core.LCModel>()) {
        content.OnLevelWin(Match3Context);
      }

      _gameStatistics.GameResultState = Match3GameResult.PlayerWin;
      _gameSession.PlayerProgress.SavePlayerProgress();
      var results = CreateGameResults(true);
      _gameSession.BGSEventDispatcher.DispatchEvent(new GameFinishedEvent("GameFinishedEvent.WIN", Match3Context, results));

      if (Match3Context.Type == Match3ContextType.Default) {
        WinLevelTracker.OnLevelWin(_gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
      }

      // Level index 0 is the first level. Its finish also logs a first-session funnel step when
      // this is the first session.
      if (Match3Context.Type == Match3ContextType.Default && LevelStructure.GetLevelInd() == 0) {
        if (_gameSession.firstSession) {
          AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.FirstLevelFinished));
        }

        _gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("first_level_finished", ""));
      }

      _gameSession.CommandProcessor.Execute(new FinishMatch3Command(_gameStatistics, Match3Context, _startedWithExtraLife, StartedWithInfiniteLives));
      _gameSession.BGSEventDispatcher.DispatchEvent(new GameFinishedEvent("GameFinishedEvent.UNLOCK", Match3Context));
      PlayerProgress.StateChanged();
      TournamentModel tournamentModel = TournamentManager.Model;
      int scoreDelta = 0;
      if (tournamentModel != null)
        scoreDelta = tournamentModel.GetTOScoreDelta(_gameStatistics);

      UIEventManager.OnEvent(new DisableLastMovesAnimation());

      // A positive delta can only come from a non-null tournament model. The score popup is shown
      // first and carries the victory window as its follow-up event.
      if (scoreDelta > 0) {
        tournamentModel?.ShowScorePopup(scoreDelta, new UIEventsContainer(
          new List<UIEventBase> {
            new OpenVictoryWindowEvent(Match3Context)
          })
        );
      }
      else {
        UIEventManager.OnEvent(new OpenVictoryWindowEvent(Match3Context));
      }

      GameSounds.PlaySound(AudioClipName.win);

      AddDialogues();

      if (Match3Context.Type == Match3ContextType.Default) {
        _gameSession.PlayerProgress.StartBoosterSuggest.OnWin(_gameSession.PlayerProgress);
        int currentLevelInd = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
        // House rewards come at level indices divisible by 10. For currentLevelInd 20, if 20 is
        // the first index of the current world the reward comes from the previous world, otherwise
        // from the current one. The building index is taken for 19.
        if (currentLevelInd % 10 == 0) {
          WorldsMapping.World world;
          if(currentLevelInd == WorldsMapping.I.GetFirstLevelIndexOfCurrentWorld(currentLevelInd))
            world = WorldsMapping.I.GetPreviousWorld(_gameSession.PlayerProgress.Match3ProgressState);
          else
            world = WorldsMapping.I.GetWorld(_gameSession.PlayerProgress.Match3ProgressState);

          List<Reward> rewards = _gameSession.GameData.GetRewardForHouse(world.Index, WorldsMapping.I.GetBuildingIndex(currentLevelInd-1));
          RewardHelper.ApplyRewards(_gameSession.PlayerProgress, _gameSession, rewards, source: "house_reward");
	      }
        // Reaching a world's first level resets the comics-completed flag and saves at once.
        if (WorldsMapping.I.GetFirstLevelIndexOfCurrentWorld(currentLevelInd) == currentLevelInd) {
          _gameSession.PlayerProgress.ComicsState.CurrentComicsCompleted = false;
          _gameSession.PlayerProgress.SavePlayerProgress();
        }

        _gameSession.PlayerProgress.InitStartBoosters(_gameSession.GameData, false);

        var sagaModel = _gameSession.ContentManager.GetModel<StoryModel>();
        sagaModel?.OnWinFromSaga();
        _gameSession.PlayerProgress.ActualizeABTests();
      }
      else if (Match3Context.Type == Match3ContextType.AirBalloon) {
        _gameSession.PlayerProgress.AirBalloonState.OnWin();
      }

      // A final save covers the booster, story, A/B test and air-balloon changes made above.
      _gameSession.PlayerProgress.SavePlayerProgress();
      UIEventManager.OnEvent(new GameFinishEvent("GameFinishEvent.WIN"));
    }

    /// <summary>
    /// Moves bought and their price are added up separately, and both prolongation flags are set.
    /// Buying 5 moves twice at price 900 gives _movesBought 10 and _bonusTimeSpending 1800.
    /// </summary>
    public void OnMovesBought(int movesCount, int price) {
      _movesBought += movesCount;
      _bonusTimeSpending += price;
      _extraTurnsModeUsed = true;
      _gameProlongationUsed = true;
    }

    public void OnMovesAddByAd(int movesCount) {
      _movesAddedByAd += movesCount;
      _extraTurnsModeUsed = true;
      _gameProlongationUsed = true;
    }

    /// <summary>
    /// Free uses are only counted. A paid use adds the per-unit price, which is the offer's price
    /// count divided by its first reward count with integer division. A price of 300 for 3 units
    /// adds 100; 100 for 3 adds 33. The offer needs at least one reward with a nonzero count.
    /// </summary>
    public void OnTrickUsed(string trickId, bool isTrickUsageFree) {
      if (isTrickUsageFree) {
        _tricksUsedFree++;
      } else {
        _tricksUsed++;
        TrickTemplate trick = _gameSession.GameData.GetTrickTemplate(trickId);
        ShopOfferTemplate shopOfferTemplate = _gameSession.GameData.GetShopOfferTemplate(trick.ShopOfferId);
        _trickUsedPrice += shopOfferTemplate.Price.Count / shopOfferTemplate.Rewards[0].Count;
      }
    }
    
    /// <summary>
    /// Start boosters are counted like tricks, with the same per-unit price formula. Their template
    /// comes from the context rather than the trick table.
    /// </summary>
    public void OnStartBoostersUsed(StartBoostersInfo boosters) {
      foreach (StartBooster booster in boosters.selectedBoosters) {
        if (booster.Free) {
          _tricksUsedFree++;
        } else {
          _tricksUsed++;
          StartBoosterTemplate template = Match3Context.GetStartBoosterTemplate(booster.Type);
          ShopOfferTemplate shopOfferTemplate = _gameSession.GameData.GetShopOfferTemplate(template.ShopOffer);
          _trickUsedPrice += shopOfferTemplate.Price.Count / shopOfferTemplate.Rewards[0].Count;
        }
      }
    }

    /// <summary>
    /// Snapshots the counters, defeat reason and task progress. timeSpent is always 0 here.
    /// </summary>
    public Match3GameResults CreateGameResults(bool isWin) {
      Match3GameResults gameResults = new Match3GameResults(LevelStructure, isWin);

      gameResults.bonusTimeSpending = _bonusTimeSpending;
      gameResults.cantShuffle = _defeatReason == DefeatReason.NO_AVAILABLE_MOVES;
      gameResults.extraTurnsModeUsed = _extraTurnsModeUsed;
      gameResults.gameProlongationUsed = _gameProlongationUsed;
      gameResults.movesBought = _movesBought;
      gameResults.movesAddedByAd = _movesAddedByAd;
      gameResults.showDialog = _defaultBehaviorShowDialog;
      gameResults.timeSpent = 0;
      gameResults.tricksUsed = _tricksUsed;
      gameResults.tricksUsedFree = _tricksUsedFree;
      gameResults.tricksUsedPrice = _trickUsedPrice;
      gameResults.turnsLeft = TurnsManager.Turns;
      gameResults.turnsOver = _defeatReason == DefeatReason.NO_TURNS;
      // Moves granted during play are added back to the moves used. A 20-move level with 5 bought,
      // 3 from ads and 2 left gives 20 - 2 + 5 + 3 = 26.
      gameResults.turnsUsed = LevelStructure.GetMovesCount() - TurnsManager.Turns + _movesBought + _movesAddedByAd;

      gameResults.destroyLeft1 = LevelTasksProgress.GetDestroyLeft(0);
      gameResults.destroyLeft2 = LevelTasksProgress.GetDestroyLeft(1);
      // The total counts only task indices 0 and 1.
      gameResults.destroyLeft = gameResults.destroyLeft1 + gameResults.destroyLeft2;

      gameResults.percentsCompleted1 = LevelTasksProgress.GetPercentComplete(0);
      gameResults.percentsCompleted2 = LevelTasksProgress.GetPercentComplete(1);
      gameResults.percentsCompleted = LevelTasksProgress.GetPercentComplete();

      return gameResults;
    }

    /// <summary>
    /// Replays the boosters chosen at the first start by building a new Match3PrewarmState inside a
    /// LevelLoaderState that loads Match3Scene.
    /// </summary>
    public void LevelEditor_Restart() {
      StartBoostersInfo start = new StartBoostersInfo();
      start.selectedBoosters = _startBoostersOnLevelStart;

      _gameSession.FSM.SetState(new LevelLoaderState(_gameSession, new Match3PrewarmState(UIPath.FromType<LevelLoadingUI>(), _gameSession, Instance.Match3Context, start), "Match3Scene", false, true));
    }

    public bool IsStartedWithInfiniteLives() {
      return StartedWithInfiniteLives;
    }

    /// <summary>
    /// Delegates to the level tasks, which pick the target selector for the given position.
    /// </summary>
    public PetardTargetSelectorBase GetPetardTargetSelector(IPoint pos, bool canSelectPetard) {
      return LevelTasksProgress.GetCurPetardTargetSelector(pos, canSelectPetard);
    }
  }

  /// <summary>
  /// Logic processes move from running, to waiting on their successive children when they have any,
  /// to starting their NextProcess. Delayed starts sit in the pending list until their absolute
  /// frame. Visual processes are tracked apart and only updated and ended.
  /// </summary>
  public class Match3ProcessManager {
    private readonly List<LogicProcessBase> _runningLogicProcesses = new List<LogicProcessBase>();
    /// <summary>
    /// Each entry holds an absolute start frame, taken from FrameManager.FrameCount at the time it
    /// was scheduled.
    /// </summary>
    private readonly List<ProcessDelayer> _pendingProcesses = new List<ProcessDelayer>();
    /// <summary>
    /// Parents that finished themselves but still wait for their successive processes before
    /// NextProcess can start.
    /// </summary>
    private readonly List<LogicProcessBase> _completedProcessesWithRunningChildren = new List<LogicProcessBase>();
    private readonly List<VisualProcessBase> _visualProcesses = new List<VisualProcessBase>();

    /// <summary>
    /// A process whose preconditions fail is treated as already complete: it never enters, yet its
    /// successors or next process still start. A visual counterpart starts only when visuals are
    /// enabled and the process supplies one.
    /// </summary>
    public void StartLogicProcess(LogicProcessBase process) {
      if (!process.CheckPreconditions()) {
        OnProcessCompleteSelf(process);
      }
      else {
        _runningLogicProcesses.Add(process);
        process.OnEnter();
        if (Constants.Instance.Match3WithVisual) {
          VisualProcessBase visualProcessBase = process.GetVisualProcess();
          if (visualProcessBase != null) {
            StartVisualProcess(visualProcessBase);
          }
        }
      }
    }

    /// <summary>
    /// Turns the delay into an absolute frame. If FrameCount is 100 and the delay converts to 30
    /// frames, the process starts on frame 130 or the first check after it. This needs an active
    /// M3Core.
    /// </summary>
    public void StartLogicProcessWithDelay(LogicProcessBase p, float delayTime) {
      int delayFrames = FrameManager.TimeToFrames(delayTime);
      int startFrame = M3Core.Instance.FrameManager.FrameCount + delayFrames;
      _pendingProcesses.Add(new ProcessDelayer(startFrame, p));
    }

    /// <summary>
    /// Within one tick, timed children spawn first, then due pending processes start, then finished
    /// logic and visual processes end, and parents whose children are all done release their next
    /// process. A chain can therefore advance several steps in a single fixed update.
    /// </summary>
    public void UpdateLogic() {
      UpdateLogicProcesses();
      CheckTimeToStartPendingProcess();
      CheckTimeToEndRunningProcess();
      CheckTimeToEndVisualProcess();
      CheckTimeToRunNextProcessesIfAllChildrenComplete();
    }

    public void UpdateVisual() {
      UpdateVisualProcesses();
    }

    private void UpdateLogicProcesses() {
      // Iterates a copy because StartLogicProcess adds to the running list. A child's StartFrame
      // is measured against its parent's elapsed frames, not the global frame count. The Spawned
      // flag keeps a child from starting twice.
      foreach (LogicProcessBase logicProcess in new List<LogicProcessBase>(_runningLogicProcesses)) {
        if (logicProcess.Children != null) {
          foreach (ProcessDelayer processDelayer in logicProcess.Children) {
            if (!processDelayer.Spawned && processDelayer.StartFrame <= logicProcess.ProcessTimer.ElapsedFrames) {
              StartLogicProcess(processDelayer.Process);
              processDelayer.Spawned = true;
            }
          }
        }
      }
    }

    private void CheckTimeToRunNextProcessesIfAllChildrenComplete() {
      // The backward loop keeps RemoveAt from skipping entries. Parents added by StartNextProcess
      // during this loop land past the index and are checked next tick.
      for (int i = _completedProcessesWithRunningChildren.Count - 1; i >= 0; i--) {
        LogicProcessBase logicProcess = _completedProcessesWithRunningChildren[i];
        if (logicProcess.AllComplete()) {
          _completedProcessesWithRunningChildren.RemoveAt(i);
          StartNextProcess(logicProcess);
        }
      }
    }

    private void CheckTimeToStartPendingProcess() {
      for (int i = _pendingProcesses.Count - 1; i >= 0; i--) {
        ProcessDelayer processDelayer = _pendingProcesses[i];
        if (M3Core.Instance.FrameManager.FrameCount >= processDelayer.StartFrame) {
          // A pending process that was force-completed while waiting is dropped without ever
          // starting.
          if (!processDelayer.Process.IsForceCompleted)
            StartLogicProcess(processDelayer.Process);
          _pendingProcesses.RemoveAt(i);
        }
      }
    }

    private void CheckTimeToEndRunningProcess() {
      for (int i = _runningLogicProcesses.Count - 1; i >= 0; i--) {
        LogicProcessBase logicProcess = _runningLogicProcesses[i];
        // OnExit runs and the process leaves the running list before its successors or next
        // process start. A successor that finishes on entry cannot be mixed up with its parent.
        if (logicProcess.CheckIsCompleteSelf()) {
          logicProcess.OnExit();
          _runningLogicProcesses.RemoveAt(i);
          OnProcessCompleteSelf(logicProcess);
        }
      }
    }

    private void OnProcessCompleteSelf(LogicProcessBase p) {
      // Successive processes take priority. In that case NextProcess starts only once
      // CheckTimeToRunNextProcessesIfAllChildrenComplete sees that all of them are complete.
      if (p.HasSuccessiveProcesses()) {
        StartChildProcesses(p);
      }
      else {
        StartNextProcess(p);
      }
    }

    private void StartVisualProcess(VisualProcessBase process) {
      _visualProcesses.Add(process);
      process.OnEnter();
    }

    private void CheckTimeToEndVisualProcess() {
      for (int i = _visualProcesses.Count - 1; i >= 0; i--) {
        VisualProcessBase visualProcess = _visualProcesses[i];
        // A visual process is removed only after its OnExit has run. Logic completion does not end
        // it early.
        if (visualProcess.IsComplete()) {
          visualProcess.OnExit();
          _visualProcesses.RemoveAt(i);
        }
      }
    }

    private void UpdateVisualProcesses() {
      foreach (VisualProcessBase visualProcess in _visualProcesses) {
        visualProcess.OnUpdate();
      }
    }

    private void StartChildProcesses(LogicProcessBase logicProcess) {
      // The parent is registered as waiting before its children start, so a child that finishes on
      // entry still finds the parent in the list. The guard below repeats the caller's check.
      _completedProcessesWithRunningChildren.Add(logicProcess);
      if (!logicProcess.HasSuccessiveProcesses()) return;
      foreach (LogicProcessBase successiveProcess in logicProcess.SuccessiveProcesses) {
        StartLogicProcess(successiveProcess);
      }
    }

    private void StartNextProcess(LogicProcessBase logicProcess) {
      // A process with no NextProcess ends its chain here.
      if (logicProcess.NextProcess != null) {
        StartLogicProcess(logicProcess.NextProcess);
      }
    }

    /// <summary>
    /// Debug overlay listing the running logic processes and the parents still waiting on children.
    /// </summary>
    public void OnGui() {
      GUILayout.Label("Logic Processes: " + _runningLogicProcesses.Count);
      foreach (LogicProcessBase logic in _runningLogicProcesses) {
        GUILayout.Label(">>>: " + logic.GetType());
      }

      GUILayout.Label("Complete Processes With Children Running: " + _completedProcessesWithRunningChildren.Count);
      foreach (LogicProcessBase logic in _completedProcessesWithRunningChildren) {
        GUILayout.Label(">>>: " + logic.GetType());
      }
    }

    public bool ProcessExists() {
      // Reports true if any running, pending or visual process is marked blocking. Null entries
      // are skipped.
      return _runningLogicProcesses.Any(a => a != null && a.IsBlockingProcess) ||
             _pendingProcesses.Any(a => a.Process != null && a.Process.IsBlockingProcess) ||
             _visualProcesses.Any(a => a != null && a.IsBlockingProcess);
    }
  }
}
