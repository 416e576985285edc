/*
 * Runs the last stage of the loading screen before the first comics. It holds the progress bar at
 * 98 and then 99 percent while the GDPR prompt is shown and waits until consent is recorded. Then
 * it fills the bar and switches the window to its welcome state. From there the play button goes
 * to the initial comics, while a Facebook user change routes, through an event handler, to either
 * the comics or the town behind a level loader. Escape input is handled each frame and UI events
 * through handler containers.
 */
using System.Collections;
using System.Collections.Generic;
using EventHandlers;
using Events.UIEvents;
using InputHandlers;
using Managers.GDPR;
using UI.GameLoadingUI;
using UI.LevelLoadingUI;
using UnityEngine;
using UniRx;

public class GameLoaderStateComics : GameStateBase
{
    private float _loadCoeff = 3f;
    private int _framesToSkip = 15;
    private GameLoadingUI _window;
    private float _time;
    private bool _updateBlocked;
    private EventHandlersContainer _eventHandlersContainer;
    private InputHandlerContainer _input;

    public GameLoaderStateComics(GameSession gameSession) : base(gameSession)
    {
        // These handlers receive every UI event routed through OnUiEvent, after the base handling.
        _eventHandlersContainer = new EventHandlersContainer(new List<IEventHandler>
        {
            new OpenExitGameWindowHandler(),
            new FBUserIdChangedHandler(session =>
            {
                _window.Destroy();
                // Players still needing the initial tutorial go to the comics; everyone else goes
                // to the town prewarm state, both through a level loader.
                if (session.PlayerProgress.NeedInitialTutorial())
                {
                    var comicsState = new InitialComicsState(session);
                    var loaderState = new LevelLoaderState(session, comicsState);
                    session.FSM.SetState(loaderState);
                }
                else
                {
                    var townState = new TownPrewarmState(session, new StandardTownStateData(GameSession));
                    var loaderState = new LevelLoaderState(session, townState);
                    session.FSM.SetState(loaderState);
                }
            }, true)
        });

        // Both handlers listen on Escape; the container decides how they share the key.
        _input = new InputHandlerContainer(new List<InputHandler>
        {
            new CloseUIHandler(KeyCode.Escape),
            new ExitGameHandler(KeyCode.Escape)
        });
    }

    public override void OnEnter()
    {
        _window = UiManager.GetOrCreateUi<GameLoadingUI>(GameSession);
        // Auto-fill is stopped so the progress bar moves only where PostLoader sets it.
        _window.StopAutoFill();

        // The subscription body runs once the PostLoader coroutine completes, which is only after
        // GDPR consent.
        Observable.FromCoroutine(PostLoader)
            .Subscribe(unit =>
            {
                _window.ShowWelcomeState();
                _window.SetOnPlayClick(() =>
                {
                    UiManager.Destroy<GameLoadingUI>();
                    GameSession.FSM.SetState(new InitialComicsState(GameSession));
                });

                _window.SetOnFacebook(success =>
                {
                    if (success)
                    {
                        // A successful Facebook login shows the level loading screen; a failure
                        // leaves the welcome state as it is.
                        var ui = UiManager.GetOrCreateUi<LevelLoadingUI>(GameSession);
                        ui.Initialize();
                    }
                });
            });

        PlayMusic();
    }

    public override void OnUpdate()
    {
        _input.Handle();
    }

    private IEnumerator PostLoader()
    {
        _window.ProgressBarView.SetState(0.98f);

        yield return new WaitForEndOfFrame();

        // The prompt comes one frame after the bar update, so the 98 percent state is drawn first.
        GdprManager.TryShow(GameSession);
        _window.ProgressBarView.SetState(0.99f);
        yield return new WaitForEndOfFrame();

        //Wait until gdpr is accepted
        while (!GdprManager.IsAccepted(GameSession.PlayerProgress))
        {
            yield return new WaitForEndOfFrame();
        }

        // The bar reaches full only after consent, and the final frame wait lets it draw before
        // the welcome state appears.
        _window.ProgressBarView.SetState(1f);
        yield return new WaitForEndOfFrame();
    }

    public override void OnExit()
    {
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        BaseOnUiEvent(e);
        _eventHandlersContainer.Handle(GameSession, e);
    }

    public override void PlayMusic()
    {
        GameSession.SoundController.PlayMusic(AudioClipName.town);
    }
}
