/*
 * Sets whether the town's initial tutorial is completed to the value given at construction.
 */
using Welrafen.MCMU.PP;

class SetInitialTutorialCompletedState : CommandBase
{
    private readonly bool _state;

    public SetInitialTutorialCompletedState(bool state)
    {
        _state = state;
    }
    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.TownTutorialState.InitialTutorialCompleted = _state;
    }
}
