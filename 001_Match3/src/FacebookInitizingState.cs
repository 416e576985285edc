/*
 * Startup state that initializes Facebook and, if a user is logged in, loads their profile before
 * moving on to the town. Init failure, no login, a failed profile load or an unchanged ID all lead
 * to NextState. NextState dispatches a loading event and switches the FSM to a SceneLoaderState
 * for TownSupreme. When the loaded ID differs from the stored one, FBAuthorizedCommand runs
 * instead and that branch does not call NextState. The constructor's FBUserIdChangedHandler also
 * calls NextState when it handles an event.
 */
using System.Collections.Generic;
using Analytics.Events;
using Welrafen.Analytics;
using Welrafen.Managers.Social;
using EventHandlers;
using Events.UIEvents;

class FacebookInitizingState : GameStateBase
{
    /// <summary>
    /// Only these handlers receive UI events here. OnUiEvent does not call BaseOnUiEvent, so the
    /// base class handlers are skipped.
    /// </summary>
    private EventHandlersContainer _eventHandlersContainer;

    public FacebookInitizingState(GameSession gs) : base(gs)
    {
        _eventHandlersContainer = new EventHandlersContainer(new List<IEventHandler>
        {
            new FBUserIdChangedHandler(session =>
            {
                NextState();
            }, false),
            new InAppPurchaseHandler()
        });
        
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        _eventHandlersContainer.Handle(GameSession, e);
    }

    public override void OnEnter()
    {
        GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("fb_init_started", ""));
        FBAUserPropertiesHelper.Init(GameSession);
        // Each successful login from here on runs UpdateProfileCommand.
        FacebookManager.Instance.OnLoginSuccess = () =>
        {
            GameSession.CommandProcessor.Execute(new UpdateProfileCommand(GameSession, true));
        };
        FacebookManager.Instance.Initialize(OnInitialized, false);
    }

    void OnInitialized(bool initialized)
    {
        if (initialized)
        {
            if (FacebookManager.Instance.IsLoggedIn())
            {
                GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("fb_loading_started", ""));
                FacebookManager.Instance.LoadUserProfile(OnFacebookProfileLoaded,
                    "id,first_name,last_name");
            }
            else
            {
                NextState();
            }
        }
        else
        {
            NextState();
        }
    }

    private void OnFacebookProfileLoaded(bool success)
    {
        GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("fb_loaded_started", ""));
        // An unsuccessful load also goes to NextState. The authorize command runs only for a
        // successful load with an ID different from the stored facebookID.
        if (success && GameSession.PlayerProgress.facebookID != Welrafen.Managers.Social.FacebookManager.Instance.User.Id)
        {
            GameSession.CommandProcessor.Execute(new FBAuthorizedCommand(FacebookManager.Instance.User.Id));
        }
        else
        {
            NextState();
        }
    }

    private void OnProfileLoaded(bool loaded)
    {
        FacebookManager.Instance.LoadUserFriends(OnFriendsLoaded, 50);
    }

    private void OnFriendsLoaded(bool obj)
    {
        NextState();
    }

    void NextState()
    {
        GameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("fb_inited", ""));
        // Amazon builds additionally log an app-start analytics event.
        if (DeviceManager.IsAmazon)
        {
            AnalyticsEventManager.LogEvent(new AmazonAppStartedEvent());
        }

        var gameState = new TownSupreme(GameSession);
        GameSession.FSM.SetState(new SceneLoaderState(GameSession, gameState,
            "TownScene"));
        
        // Runs after SetState has already exited this state and entered the scene loader state.
        EventChainAggregator.FromWelcome(GameSession.EventChainManager.EventsChain, GameSession);
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
    }
}
