/*
 * Records, per tournament type, whether that type's initial dialogue has been shown, by passing
 * the given flag to the tournaments state.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using LoadableContent.Tournament;
using UnityEngine;

internal class SetTOInitialDialogueStateCommand : CommandBase
{
    private readonly List<int> _dialogueIndexes;
    private readonly TournamentType _type;
    private bool _state;

    public SetTOInitialDialogueStateCommand(TournamentType type, bool state)
    {
        _state = state;
        _type = type;
    }

    public override void Execute(GameSession gameSession)
    {
        // The flag is keyed by tournament type, not by tournament id, so it covers every
        // tournament of that type.
        gameSession.PlayerProgress.TournamentsState.SetInitialDialogShowed(_type, _state);
    }
}
