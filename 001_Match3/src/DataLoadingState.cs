/*
 * First loading state. It starts the game data, localization, player progress and two Match3 level
 * loaders together, and loads every addressable found under the "Anchor" key. Each frame it ticks
 * the loaders until all report loaded, the manifest is ready and the anchors are in, then picks
 * the next state from the configured load type. On exit it runs the session setup that needs the
 * loaded data. It also destroys the game loading screen unless the NORMAL path kept it.
 */
using System;
using System.Collections.Generic;
using Analytics;
using Analytics.Events;
using Welrafen.MCMU.GD;
using DG.Tweening;
using Events;
using Events.UIEvents;
using LoadableContent.Core;
using LoadableContent.Expeditions;
using UI.GameLoadingUI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using Utils;

public class DataLoadingState : GameStateBase
{
    private readonly GameDataLoader _gameDataLoader;
    private readonly LocalizationLoader _localizationLoader;
    private readonly PlayerProgressLoader _playerProgressLoader;
    private readonly Match3LevelsLoader _match3LevelsLoader;
    private readonly Match3LevelsABLoader _match3LevelsABLoader;
    private bool _needToDestroyLoadingScreen;
    private bool _addressableInitialized;

    public DataLoadingState(GameSession gameSession, Language language)
      : base(gameSession)
    {
      // Stays true on every path except NORMAL, which leaves the loading screen for the next
      // state.
      _needToDestroyLoadingScreen = true;
      _gameDataLoader = new GameDataLoader(gameSession);
      _localizationLoader = new LocalizationLoader(gameSession, language);
      _playerProgressLoader = new PlayerProgressLoader(gameSession);
      _match3LevelsLoader = new Match3LevelsLoader(gameSession);
      _match3LevelsABLoader = new Match3LevelsABLoader(gameSession);
      // The player progress loader is left out here, so its post-download step waits until game
      // data is loaded.
      _gameDataLoader.CanDoOnPostDownload = true;
      _localizationLoader.CanDoOnPostDownload = true;
      _match3LevelsLoader.CanDoOnPostDownload = true;
      _match3LevelsABLoader.CanDoOnPostDownload = true;
    }

    public override void OnEnter()
    {
      GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("start_data_loading", ""));
      _gameDataLoader.Load();
      _localizationLoader.Load();
      _playerProgressLoader.Load();
      _match3LevelsLoader.Load();
      _match3LevelsABLoader.Load();
      // Addressables may already be initialized on entry; otherwise the anchors load from the
      // completion callback.
      if (Addressables.InitializationOperation.IsDone)
        LoadAnchors(Addressables.InitializationOperation);
      else
        Addressables.InitializationOperation.Completed += (Action<AsyncOperationHandle<IResourceLocator>>) (t =>
        {
          LoadAnchors(t);
        });
    }

    private void LoadAnchors(AsyncOperationHandle<IResourceLocator> initializationHandle)
    {
      // If no location is registered for the key, the method returns and _addressableInitialized
      // stays false, so OnUpdate never moves on.
      if (!initializationHandle.Result.Locate((object) "Anchor", out IList<IResourceLocation> locations))
        return;
      AsyncAwait<Anchor> asyncAwait = new AsyncAwait<Anchor>();
      foreach (IResourceLocation location in (IEnumerable<IResourceLocation>) locations)
      {
        AsyncOperationHandle<Anchor> operationHandle = Addressables.LoadAssetAsync<Anchor>(location);
        operationHandle.Completed += (Action<AsyncOperationHandle<Anchor>>) (handle => Debug.Log((object) ("Anchor loaded: " + (object) location)));
        asyncAwait.Add(operationHandle);
      }
      // The flag is set from the Ready callback of asyncAwait, which collects every anchor handle
      // started above.
      asyncAwait.Ready += (Action<IList<Anchor>>) (list => _addressableInitialized = true);
      asyncAwait.Await();
    }

    public override void OnUpdate()
    {
      _gameDataLoader.OnUpdate();
      _localizationLoader.OnUpdate();
      _playerProgressLoader.OnUpdate();
      _match3LevelsLoader.OnUpdate();
      _match3LevelsABLoader.OnUpdate();
      // Nothing else proceeds until game data is processed. Only after that are the other loaders
      // allowed to run their post-download step.
      if (!_gameDataLoader.IsLoaded)
        return;
      TryDoOnPostDownload(_localizationLoader);
      TryDoOnPostDownload(_playerProgressLoader);
      TryDoOnPostDownload(_match3LevelsLoader);
      TryDoOnPostDownload(_match3LevelsABLoader);
      // All five loaders, the manifest and the anchors must be ready; the check repeats every
      // frame until they are.
      if (!_gameDataLoader.IsLoaded || !_localizationLoader.IsLoaded || !_playerProgressLoader.IsLoaded || !_match3LevelsLoader.IsLoaded || !_match3LevelsABLoader.IsLoaded || !GameSession.ManifestManager.Ready || !_addressableInitialized)
        return;
      GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("all_data_got", ""));
      SetNextFSMState();
    }

    private static void TryDoOnPostDownload(DataLoader loader)
    {
      // Acts only on a loader that is not yet allowed, so the switch and the call happen once; in
      // this state that is the player progress loader.
      if (loader.CanDoOnPostDownload)
        return;
      loader.CanDoOnPostDownload = true;
      loader.TryDoOnPostDownload();
    }

    public override void OnExit()
    {
      _localizationLoader.OnStateExit();
      _playerProgressLoader.OnStateExit();
      _match3LevelsLoader.OnStateExit();
      _match3LevelsABLoader.OnStateExit();
      GameSession.BGSEventDispatcher.InitDataDependantStatManagers();
      GameSession.InitializeMessagesManager();
      GameSession.BGSEventDispatcher.RequestAdvertisingIdentifyer();
      var setLastVisitTimeCommand = new SetLastVisitTimeCommand(Utils.TimeMachine.Now().Ticks);
      // The last visit time is written only if the command's fast check passes against the loaded
      // data and progress.
      if (setLastVisitTimeCommand.CheckFast(GameSession.GameData, GameSession.PlayerProgress))
        GameSession.CommandProcessor.Execute(setLastVisitTimeCommand);
      GameSession.SoundController.LoadValues(GameSession);
      GameSession.SetInAppPurchaseGameManager();
      GameSession.InitializeAnalyticTrackers();
      GameSession.PlayerProgress.ProcessABTests();
      if (!_needToDestroyLoadingScreen)
        return;
      UiManager.Destroy<GameLoadingUI>();
    }

    private void SetNextFSMState()
    {
      switch (Constants.Instance.GameLoadType)
      {
        case GameLoadType.NORMAL:
          _needToDestroyLoadingScreen = false;
          GameSession.FSM.SetState(new FacebookInitizingState(GameSession));
          break;
        case GameLoadType.MATCH3_ONLY:
          GameSession.FSM.SetState(new CheatMatch3SelectLevelState(GameSession));
          break;
        case GameLoadType.LEVEL_EDITOR:
          GameSession.FSM.SetState(new LevelLoaderState(GameSession, new LevelEditorState(GameSession), "LevelEditorScene", true, true));
          break;
        case GameLoadType.EXPEDITIONS:
          // Expeditions entry waits for the expedition model. It runs at once if the content
          // manager already has the model, otherwise when a ContentEvent.LOADED arrives in
          // OnUiEvent. The callback clears itself so it runs once, and a model that is not an
          // ExpeditionModel is skipped.
          contentLoaded = (model =>
          {
            var e = model as ExpeditionModel;
            e?.Enter();
            this.contentLoaded = null;
          });
          if (GameSession.ContentManager.GetModel<ExpeditionModel>() != null)
          {
            contentLoaded.Invoke(GameSession.ContentManager.GetModel<ExpeditionModel>());
            contentLoaded = null;
            break;
          }
          break;
        case GameLoadType.AUTOOPEN_ALL_M3_LEVELS:
        // These load types set no next state here.
        case GameLoadType.BOT_PLAY_ALL_LEVELS:
          break;
      }
    }

    private Action<LCModel> contentLoaded;
    protected override void OnUiEvent(UIEventBase e)
    {
      // Ignores every event except a loaded-content event arriving while a callback is pending.
      if (!(e is ContentEvent contentEvent) || contentEvent.Type != "ContentEvent.LOADED" || contentLoaded == null)
        return;
      contentLoaded.Invoke(contentEvent.Model);
    }
}
