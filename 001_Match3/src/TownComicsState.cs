/*
 * Game state that plays one comic in the comics player and, when playback completes, destroys the
 * player and loads the town scene through a level loader that then enters the given follow-up
 * state. Page callbacks are ignored, and UI events go to the base handler.
 */
using UI.ComicsPlayerUI;

public class TownComicsState : GameStateBase
{
    private readonly string _comicsId;
    private readonly GameStateBase _nextState;

    public TownComicsState(string comicsId, GameStateBase nextState, GameSession gs) : base(gs)
    {
        _comicsId = comicsId;
        _nextState = nextState;
    }
    
    protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
    {
        BaseOnUiEvent(e);
    }

    public override void OnEnter()
    {
        var comicsPlayer = UiManager.GetOrCreateUi<ComicsPlayerUI>(GameSession);
        comicsPlayer.Show();
        comicsPlayer.Initialize(_comicsId, page => { }, () =>
        {
            UiManager.Destroy<ComicsPlayerUI>();
            LoadNext();
        });
        comicsPlayer.Play();
    }

    private void LoadNext()
    {
        // Passing false keeps the loader's loading window after it hands over to the next state.
        GameSession.FSM.SetState(new LevelLoaderState(GameSession, _nextState, "TownScene", false));
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
        UiManager.Destroy<Comics.ComicsUI>();
    }
}
