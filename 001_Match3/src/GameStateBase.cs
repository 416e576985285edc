/*
 * Base for every game state. It provides the Enter/Update/Exit lifecycle that FSM drives, a shared
 * set of UI event handlers, and defaults for sounds, popups, lives and boosters that subclasses
 * may override. Enter subscribes, broadcasts OnGameStateEnter and then calls OnEnter. Exit
 * broadcasts OnGameStateExit, calls OnExit, unsubscribes and clears the UIEventManager listeners.
 * Subclasses reach the shared handlers only by calling BaseOnUiEvent from their own OnUiEvent.
 * Several defaults defer to a match-3 context when one exists and otherwise fall back to generic
 * UI.
 */
using System.Collections.Generic;
using Events.UIEvents;
using EventHandlers;
using LoadableContent.Expeditions;
using Match3;
using UI.NoConnectionUI;
using UI.ThanksGivingUI;
using UI.Profile;
using UI.Stories.StoriesPointsUI;

public abstract class GameStateBase : UIEventSubscriber
{
    public const string GAME_MODE_SAGA = "saga";
    public const string GAME_MODE_AIRBALLOON = "airballoon";
    public const string GAME_MODE_EDITOR = "editor";
    // Screen names
    public const string SCREEN_MAIN = "main";
    public const string SCREEN_MATCH3 = "match3";
    // Reference to the game session
    protected readonly GameSession GameSession;
    private readonly EventHandlersContainer _eventHandlersContainer;

    protected GameStateBase(GameSession gs)
    {
        GameSession = gs;

        // The FBUserIdChangedHandler here reloads the town through a LevelLoaderState whenever it
        // handles an event.
        _eventHandlersContainer =
            new EventHandlersContainer(new List<IEventHandler>
            {
                new OpenSelectLevelHandler(),
                new OpenSettingsWindowHandler(),
                new OpenMailWindowHandler(),
                new UIManagerChangedHandler(),
                new HudVisibilityStateChangedHandler(),
                new OpenRateAppDialogueHandler(),
                new OpenTownTutorial1Handler(),
                new OpenDialogueHandler(),
                new OpenExitGameWindowHandler(),
                new FBUserIdChangedHandler(session =>
                {
                    session.FSM.SetState(new LevelLoaderState(gs, new TownSupreme(gs), "TownScene", false, true));
                }, true),
                new OpenFortuneWheelWindowHandler(),
                new OpenFortuneWheelTutorialHandler(),
                new OpenComicsPlayerUIHandler(),
                new PlaySoundHandler(),
                new OpenBankWindowHandler(),
                new OpenTechnicsLibraryWindowHandler(),
                new ProfileUIEventHandler(),
                new ShowBlockUIHandler(),
                new OpenLoginFacebookWindowHandler(),
                new FacebookEventHandler(),
                new InAppPurchaseHandler(),
                new ActionHandler(),
                new StoriesPointsUIEventHandler()
            });
    }

    /// <summary>
    /// The runtime type name, for example "LevelEditorState" for that global-namespace class. It
    /// serves as the fallback game mode.
    /// </summary>
    protected string BaseGameMode
    {
        get { return GetType().ToString(); }
    }

    public virtual string GameMode { get { return BaseGameMode; } }
    public virtual string ContentID { get { return GAME_MODE_SAGA; } }
    public virtual string Screen { get { return SCREEN_MAIN; } }

    /// <summary>
    /// Its body is empty, so calls to it produce no output.
    /// </summary>
    void Log(string log)
    {
    }

    /// Entering the game state
    public void Enter()
    {
        Log($"[GameState: Enter] {GetType()}");
        // Subscribes before the enter event is broadcast and before OnEnter runs.
        Subscribe();
        UIEventManager.OnEvent(new OnGameStateEnter(this));
        OnEnter();
    }

    /// Update once per frame
    public void Update()
    {
        OnUpdate();
    }

    public void FixedUpdate()
    {
        OnFixedUpdate();
    }

    /// Leaving the game state
    public void Exit()
    {
        Log($"[GameState: Exit] {GetType()}");
        UIEventManager.OnEvent(new OnGameStateExit(this));
        OnExit();
        // Unsubscribe and ClearListeners run after OnExit, so OnExit can still raise UI events
        // before listeners are removed.
        Unsubscribe();
        UIEventManager.ClearListeners();
    }

    /// <summary>
    /// The base state is ready at once. States that load asynchronously override this, as
    /// ExpeditionsGameState does.
    /// </summary>
    public virtual bool IsReady()
    {
        return true;
    }

    // called while the scene of this state loads, before OnEnter (GameLoaderState)
    public virtual void OnPreEnter()
    {
    }

    public abstract void OnEnter();
    public abstract void OnUpdate();

    public virtual void OnFixedUpdate()
    {
    }

    public virtual void OnGui()
    {
    }

    public abstract void OnExit();

    protected void BaseOnUiEvent(UIEventBase e)
    {
        _eventHandlersContainer.Handle(GameSession, e);
        GameSession.PlayerProgress.AirBalloonState.OnUIEvent(e);
    }

    public virtual void PlayMusic(){}

    public virtual void PlaySounds(){}

    public virtual void ToggleCheats(bool isEnabled)
    {
    }

    public virtual void OnApplicationPaused(bool pauseState)
    {
    }

    /// <summary>
    /// Story maps to "special_event" and Expeditions to "expedition". Any unlisted type falls back
    /// to the runtime type name.
    /// </summary>
    protected string GetGameMode(Match3ContextType type)
    {
        switch (type)
        {
            case Match3ContextType.Saga:
                return GAME_MODE_SAGA;
            case Match3ContextType.AirBalloon:
                return GAME_MODE_AIRBALLOON;
            case Match3ContextType.LevelEditor:
                return GAME_MODE_EDITOR;
            case Match3ContextType.Story:
                return "special_event";
            case Match3ContextType.Expeditions:
                return "expedition"; 

            default:
                return BaseGameMode;
        }
    }

    /// <summary>
    /// By default lives come from the player's global progress.
    /// </summary>
    public virtual StateAdapter GetState()
    {
        return new StateAdapter(GameSession, GameSession.PlayerProgress.LivesState);
    }

    /// <summary>
    /// No message type is allowed unless a subclass opts in.
    /// </summary>
    public virtual bool IsMessageAllowed(Welrafen.MCMU.Managers.Messages.MessageType messageType)
    {
        return false;
    }

    public virtual Welrafen.MCMU.GD.StartBoosterTemplate GetStartBoosterTemplate(Welrafen.MCMU.GD.StartBoosterType boosterType)
    {
        return GameSession.GameData.GetBoosterTemplate(boosterType);
    }

    /// <summary>
    /// If a match-3 core exists and its context has an active ExpeditionModel, this shows that
    /// expedition's no-connection window and returns. In every other case it uses the generic
    /// NoConnectionUI.
    /// </summary>
    public virtual void ShowNoInternet(string reason)
    {
        if (M3Core.HaveInstance)
        {
            ExpeditionModel model = M3Core.Instance.Match3Context.GetActiveContentModel<ExpeditionModel>(null);

            if (model != null)
            {
                model.UIHelper.GetNoConnectionUI(ui =>
                {
                    ui.Initialize(model, reason, null);
                    ui.ShowWindow();
                });
                return;
            }
        }

        var noConnectionUI = UiManager.GetOrCreateUi<NoConnectionUI>(GameSession);
        noConnectionUI.Initialize(reason).ShowWindow();
    }

    public virtual void ShowThanksGiving(System.Action complete)
    {
        // Defers to the current match-3 context when one exists. Otherwise it shows the generic
        // ThanksGivingUI instantly.
        if (GameSession.Match3ContextKeeper.Exists)
        {
            GameSession.Match3ContextKeeper.Current.ShowThanksGiving(complete);
            return;
        }

        var thanksUI = UiManager.GetOrCreateUi<ThanksGivingUI>(GameSession);
        thanksUI.Initialize(complete).InstantShow();
    }

    /// <summary>
    /// The three sound methods share one pattern. Each delegates to the current match-3 context if
    /// there is one, and otherwise raises a PlaySound event for its clip.
    /// </summary>
    public virtual void PlayOpenSound()
    {
        if (GameSession.Match3ContextKeeper.Exists)
        {
            GameSession.Match3ContextKeeper.Current.PlayOpenSound();
        }
        else
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui, 1f));
        }
    }

    public virtual void PlayCloseSound()
    {
        if (GameSession.Match3ContextKeeper.Exists)
        {
            GameSession.Match3ContextKeeper.Current.PlayCloseSound();
        }
        else
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.close, 1f));
        }
    }

    public virtual void PlayButtonSound()
    {
        if (GameSession.Match3ContextKeeper.Exists)
        {
            GameSession.Match3ContextKeeper.Current.PlayButtonSound();
        }
        else
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1f));
        }
    }
}
