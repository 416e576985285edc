/// <summary>
/// Pairs a game session with the lives state to use: the player's global one, or one passed in,
/// such as an expedition's.
/// </summary>
public class StateAdapter
{
    public GameSession GameSession { get; }

    public LivesState LivesState { get; }

    public StateAdapter(GameSession gameSession)
    {
        GameSession = gameSession;
        LivesState = gameSession.PlayerProgress.LivesState;
    }

    public StateAdapter(GameSession gameSession, LivesState livesState)
    {
        GameSession = gameSession;
        LivesState = livesState;
    }
}
