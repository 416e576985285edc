using Events.UIEvents;

/// <summary>
/// The step of the config-files loading chain between the localization and the levels:
/// loads the player's progress (PlayerProgressLoader), then goes on to the levels (Match3LevelsLoadingState).
/// </summary>
public class PlayerProgressLoadingState : GameStateBase
{
    private readonly PlayerProgressLoader _playerProgressLoader;

    public PlayerProgressLoadingState(GameSession gameSession) : base(gameSession)
    {
        _playerProgressLoader = new PlayerProgressLoader(gameSession);
        _playerProgressLoader.CanDoOnPostDownload = true;
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        BaseOnUiEvent(e);
    }

    public override void OnEnter()
    {
        _playerProgressLoader.Load();
    }

    public override void OnUpdate()
    {
        _playerProgressLoader.OnUpdate();

        if (_playerProgressLoader.IsLoaded)
            GameSession.FSM.SetState(new Match3LevelsLoadingState(GameSession));
    }

    public override void OnExit()
    {
        _playerProgressLoader.OnStateExit();
    }
}
