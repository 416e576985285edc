/*
 * Sets the rate-app state's Completed flag on player progress to the value given at construction.
 */
using Welrafen.MCMU.PP;

class SetRateAppStateCommand : CommandBase
{
    private readonly bool _state;

    public SetRateAppStateCommand(bool state)
    {
        _state = state;
    }
    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.RateAppState.Completed = _state;
    }
}
