/*
 * Runs the expeditions mode as a game state. The constructor starts asynchronous loads of brushes,
 * sprite atlases and quest icons, and each load sets a flag when it finishes. IsReady polls those
 * flags and starts LoadCore once, as soon as brushes and atlases are in. The state reports ready
 * only when all four flags are set. OnEnter grants first-visit resources, shows the HUD and
 * removes the loading screen a few frames later, while OnExit disposes the expedition session and
 * releases loaded assets. Escape handling goes through an input handler container whose handlers
 * callers can remove and restore.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Messages;
using EventHandlers;
using Events.UIEvents;
using Expeditions.Map;
using Expeditions.Palette;
using InputHandlers;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI;
using Match3;
using UI.TownCheatUI;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.SpriteAtlas;
using Utils;
using KeyCode = UnityEngine.KeyCode;
using Object = UnityEngine.Object;

public class ExpeditionsGameState : GameStateBase
{
    private ExpeditionModel _model;
    private ExpeditionHolder _holder;
    private ExpeditionsHUD _hud;
    /// <summary>
    /// Start booster templates keyed by booster type, built once in the constructor with a second
    /// argument of 0. GetStartBoosterTemplate reads only this map, not the game data lookup the
    /// base class uses.
    /// </summary>
    private readonly Dictionary<StartBoosterType, StartBoosterTemplate> _startBoosterTemplates;

    private readonly InputHandlerContainer _inputHandlerContainer;
    /// <summary>
    /// Completion flags set from asynchronous load callbacks and read by IsReady.
    /// _coreLoadingStarted keeps repeated polling from calling LoadCore more than once.
    /// </summary>
    private bool _brushesInitialized;
    private bool _atlasesPreloaded;
    private bool _questsIconsPreloaded;
    private bool _coreLoadingStarted;
    private bool _coreLoadingCompleted;
    /// <summary>
    /// Hold the handler instances taken out by the Disable methods, so the Restore methods can add
    /// the same instances back.
    /// </summary>
    private CloseUIHandler _closeUiHandler;
    private ExitExpeditionsHandler _exitExpeditionsHandler;
    /// <summary>
    /// Started in the constructor and stopped in OnEnter's delayed callback, so the logged time
    /// covers loading plus the frames until the loading UI is removed.
    /// </summary>
    private Stopwatch _stopwatch;

    public ExpeditionsGameState(GameSession gs, ExpeditionModel model) : base(gs)
    {
        _stopwatch = Stopwatch.StartNew();
        _model = model;
        _startBoosterTemplates = new Dictionary<StartBoosterType, StartBoosterTemplate>();
        // Dictionary.Add throws if two templates report the same BoosterId.
        foreach (var val in GameSession.GameData.GetAllBoosterTemplates())
        {
            var t = new StartBoosterTemplate(val, 0);
            _startBoosterTemplates.Add(t.BoosterId, t);
        }

        // Two handlers listen for Escape. DisableCloseUIHandler and DisableExitExpeditionsHandler
        // let callers take either one out of the container for a while.
        _inputHandlerContainer =
            new InputHandlerContainer(new List<InputHandler>
            {
                new ToggleCheatsHandler(GameSession),
                new CloseUIHandler(KeyCode.Escape),
                new ExitExpeditionsHandler(KeyCode.Escape, model)
            });

        // The inbox is requested only when a facebookID is stored, and its completion callback
        // does nothing.
        if (!string.IsNullOrEmpty(GameSession.PlayerProgress.facebookID))
        {
            GameSession.MessageManager?.LoadInbox(GameSession.PlayerProgress.facebookID, () => { });
        }

        // The Addressables key is the template ID with "Brush" appended. The handle is released
        // only after BrushCatalog reports Ready, so the loaded assets stay held until registration
        // finishes.
        var brushHandles = Addressables.LoadAssetsAsync<EEBrush>(model.TemplateID + "Brush", null);
        brushHandles.Completed += handle =>
        {
            BrushCatalog.Instance.Register(handle.Result).Ready += objects =>
            {
                Addressables.Release(handle);
                _brushesInitialized = true;
            };
        };

        // Atlases are keyed by model.ID, not by TemplateID as the brushes are.
        SpriteAtlasProvider.Instance.Preload(model.ID).Ready += list =>
        {
            _atlasesPreloaded = true;
        };

        _model.ExpeditionConfig.QuestConfig.LoadIcons().Ready += objects =>
        {
            _questsIconsPreloaded = true;
        };
    }

    /// <summary>
    /// Polled repeatedly. The first poll after brushes and atlases are ready starts LoadCore, and
    /// later polls return true once core loading and quest icons are both done. Quest icons need
    /// not be finished before LoadCore starts.
    /// </summary>
    public override bool IsReady()
    {
        if (_brushesInitialized && _atlasesPreloaded && _coreLoadingCompleted && _questsIconsPreloaded)
        {
            return true;
        }

        if (_brushesInitialized && _atlasesPreloaded && !_coreLoadingStarted)
        {
            _coreLoadingStarted = true;
            LoadCore();
        }
        return false;
    }

    /// <summary>
    /// Needs an ExpeditionHolder in the loaded scene. Holder loading completes asynchronously
    /// through the callback that sets _coreLoadingCompleted.
    /// </summary>
    private void LoadCore()
    {
        _model.UIHelper.Prewarm();

        _holder = Object.FindObjectOfType<ExpeditionHolder>();
        _holder.Load(_model, () => _coreLoadingCompleted = true, false);
    }

    /// <summary>
    /// The shared base handlers run first for every event. Only the two expedition window events
    /// get extra handling here.
    /// </summary>
    protected override void OnUiEvent(UIEventBase e)
    {
        BaseOnUiEvent(e);

        switch (e)
        {
            case OpenExpeditionsSettingsWindowEvent openSettingsEvent:
                new OpenExpeditionsSettingsWindowHandler().Handle(GameSession, openSettingsEvent);
                break;
            case OpenExitExpeditionsPopupEvent openExitPopupEvent:
                new OpenExitExpeditionsPopupHandler().Handle(GameSession, openExitPopupEvent);
                break;
        }
    }

    public override void OnEnter()
    {
        // Input stays blocked until the delayed callback below lowers the count again, five frames
        // later.
        EventSystemController.IncreaseBlockerCount(this);

        // The flag is set before the grants and saved with progress, so the initial resources and
        // the one star are added only once per expedition save.
        if (!_model.ExpeditionData.IsInitialResourcesAdded)
        {
            _model.ExpeditionData.IsInitialResourcesAdded = true;
            _model.ExpeditionConfig.InitialResources.Do(resource =>
            {
                _model.ResourcesManager.AddResource(
                    resource.Id,
                    resource.Value,
                    0,
                    "initial"
                );
            });

            _model.ResourcesManager.AddResource(ExpeditionResource.Stars, 1, 0, "initial");

            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        ToggleCheats(GameSession.isCheatsEnabled);

        PlayMusic();

        _model.ExpeditionSession.TutorialManager.Init();

        _model.UIHelper.GetHUDUI(ui =>
        {
            ui.Show();
            ui.SetVisibility(true);
            ui.Initialize(_model, _model.ExpeditionSession);
        });

        // After five frames this destroys the loading UI if it still exists, releases the blocker
        // taken at the start of OnEnter and logs the total load time.
        Observable.TimerFrame(5).Subscribe(l =>
        {
            var ui = UiManager.GetUI<UI.LevelLoadingUI.LevelLoadingUI>(false);
            if (ui != null)
            {
                ui.Destroy();
            }

            EventSystemController.DecreaseBlockerCount(this);
            _stopwatch.Stop();
            UnityEngine.Debug.Log($"ExpeditionsGameState load: {_stopwatch.Elapsed.TotalSeconds}");
        });

        // Builds this expedition's event chain and runs it at once.
        EventChainAggregator.FromExpedition(GameSession, _model);
        GameSession.EventChainManager.ExecuteChain();
    }

    /// <summary>
    /// Adds one each of three start boosters, once per expedition. With LevelToAddFreeBoostersOn 3,
    /// index 1 skips (1+1 &lt; 3) and index 2 grants (2+1 is not &lt; 3). When it skips, the
    /// callback runs at once; when it grants, the callback goes to the free-boosters window
    /// instead.
    /// </summary>
    public void TryAddFreeBoosters(Match3ContextExpeditions match3Context, Action callback)
    {
        if (_model.ExpeditionData.IsStartBoostersAdded ||
            match3Context.LevelIndInProgress + 1 < _model.ExpeditionConfig.LevelToAddFreeBoostersOn)
        {
            callback.CallSafe();
            return;
        }

        var boosterTemplate = GetStartBoosterTemplate(StartBoosterType.BombAndCross);
        GameSession.PlayerProgress.Items.SetDelta(boosterTemplate.ItemId, 1, 0, "expedition_tutorial");
        boosterTemplate = GetStartBoosterTemplate(StartBoosterType.Rainbow);
        GameSession.PlayerProgress.Items.SetDelta(boosterTemplate.ItemId, 1, 0, "expedition_tutorial");
        boosterTemplate = GetStartBoosterTemplate(StartBoosterType.RainbowAndBlast);
        GameSession.PlayerProgress.Items.SetDelta(boosterTemplate.ItemId, 1, 0, "expedition_tutorial");
        // The flag is set and progress saved before the window is created, so the grant is not
        // repeated even if the window never shows.
        _model.ExpeditionData.IsStartBoostersAdded = true;
        GameSession.PlayerProgress.SavePlayerProgress(false);

        // The prefab path is built from the template ID, so each expedition template supplies its
        // own window prefab.
        UiManager.CreateUI<ExpeditionsFreeBoostersUI>(GameSession,
            UIPath.FromPath<ExpeditionsFreeBoostersUI>($"Assets/Events/Expedition/{_model.TemplateID}/Prefabs/UI/PREF_UI_ExpeditionsFreeBoostersUI.prefab"), ui =>
        {
            ui.Initialize(_model, callback);
            ui.ShowWindow();
        });
    }

    /// <summary>
    /// Shift+Escape reloads the expedition. A fresh ExpeditionsGameState with the same model is
    /// built first, starting its own asset loads, and SetState then runs this state's OnExit.
    /// </summary>
    public override void OnUpdate()
    {
        _inputHandlerContainer.Handle();

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Escape))
        {
            var preLoader = new ExpeditionsGameState(GameSession, _model);

            var loader = new LevelLoaderState(_model.UIHelper.GetLoadingUIPath(), GameSession,
                preLoader, "ExpeditionsScene", true, true);

            GameSession.FSM.SetState(loader);
        }
    }

    /// <summary>
    /// Shows and initializes the cheat UI when enabled. Otherwise it hides the UI if one was
    /// returned.
    /// </summary>
    public override void ToggleCheats(bool isEnabled)
    {
        var gui = UiManager.GetOrCreateUi<TownCheatUI>(GameSession);
        if (isEnabled)
        {
            gui = UiManager.GetOrCreateUi<TownCheatUI>(GameSession);
            gui.Show();
            gui.Initialize();
        }
        else
        {
            if (gui != null)
            {
                gui.Hide();
            }
        }
    }

    /// <summary>
    /// Lives come from the expedition's own LivesState rather than the player's global one.
    /// </summary>
    public override StateAdapter GetState()
    {
        return new StateAdapter(GameSession, _model.ExpeditionData.LivesState);
    }

    /// <summary>
    /// Only the two expedition life messages are allowed while this state is active.
    /// </summary>
    public override bool IsMessageAllowed(MessageType messageType)
    {
        return messageType == MessageType.EXPEDITION_LIVE_REQUEST_MESSAGE
               || messageType == MessageType.EXPEDITION_LIVE_RECEIVED_MESSAGE;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a type GetAllBoosterTemplates did not
    /// return.
    /// </summary>
    public override StartBoosterTemplate GetStartBoosterTemplate(StartBoosterType boosterType)
    {
        return _startBoosterTemplates[boosterType];
    }

    /// <summary>
    /// Disposes the session and detaches it from the model, clears the shared brush catalog and
    /// releases the quest icons. After this, _model is null, so methods that read it must not be
    /// called on this instance.
    /// </summary>
    public override void OnExit()
    {
        _model.ExpeditionSession.Dispose();
        _model.SetExpeditionSession(null);
        BrushCatalog.Instance.Clear();
        _model.ExpeditionConfig.QuestConfig.ReleaseIcons();
        _model = null;
        _holder = null;
        _hud = null;
    }

    public override void PlayMusic()
    {
        _model.ExpeditionSession.PlayMusic();
    }

    public override void PlaySounds()
    {
        _model.ExpeditionSession.PlaySounds();
    }

    /// <summary>
    /// Disable must come before Restore. Restore adds back whatever instance the matching Disable
    /// stored in the field.
    /// </summary>
    public void DisableExitExpeditionsHandler()
    {
        _exitExpeditionsHandler = _inputHandlerContainer.Get<ExitExpeditionsHandler>() as ExitExpeditionsHandler;
        _inputHandlerContainer.Remove(_exitExpeditionsHandler);
    }

    public void RestoreExitExpeditionsHandler()
    {
        _inputHandlerContainer.Add(_exitExpeditionsHandler);
    }

    public void DisableCloseUIHandler()
    {
        _closeUiHandler = _inputHandlerContainer.Get<CloseUIHandler>() as CloseUIHandler;
        _inputHandlerContainer.Remove(_closeUiHandler);
    }

    public void RestoreCloseUIHandler()
    {
        _inputHandlerContainer.Add(_closeUiHandler);
    }

    /// <summary>
    /// Looks up the ExpeditionModel through the content manager instead of using _model.
    /// </summary>
    public override void ShowNoInternet(string reason)
    {
        var model = GameSession.ContentManager.GetModel<ExpeditionModel>(null);
        model.UIHelper.GetNoConnectionUI(ui =>
        {
            ui.Initialize(model, reason, null);
            ui.ShowWindow();
        });
    }

    /// <summary>
    /// Shows the expedition alert with the thanks localization key and runs complete as its
    /// callback.
    /// </summary>
    public override void ShowThanksGiving(Action complete)
    {
        var model = GameSession.ContentManager.GetModel<ExpeditionModel>(null);
        model.UIHelper.GetAlertUI(ui =>
        {
            ui.Initialize(model, "popup.thanks.description", complete);
            ui.ShowWindow();
        });
    }

    /// <summary>
    /// All three sound methods pass the current model to ExpeditionSoundsUtil.
    /// </summary>
    public override void PlayButtonSound()
    {
        ExpeditionSoundsUtil.PlayButtonSound(_model);
    }

    public override void PlayCloseSound()
    {
        ExpeditionSoundsUtil.PlayCloseSound(_model);
    }

    public override void PlayOpenSound()
    {
        ExpeditionSoundsUtil.PlayOpenSound(_model);
    }
}
