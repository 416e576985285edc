/*
 * Sets the player's GDPR accepted flag to the given value and logs the new state.
 */
using UnityEngine;

public class SetGDPRStateCommand : CommandBase
{
    private readonly bool _state;

    public SetGDPRStateCommand(bool state)
    {
        _state = state;    
    }

    public override void Execute(GameSession gameSession)
    {
        // ShowGDPRCommand calls this Execute directly, so the change skips CommandProcessor's
        // checks, analytics and save.
        gameSession.PlayerProgress.GdprState.IsAccepted = _state;
        Debug.LogFormat("GDPR command: set state {0}", _state);
    }
}
