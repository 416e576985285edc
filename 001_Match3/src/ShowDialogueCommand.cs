/*
 * Appends the given dialogue indexes to the player's town dialogue list.
 */
using System.Collections.Generic;

internal class ShowDialogueCommand : CommandBase
{
    private readonly List<int> _dialogueIndexes;

    public ShowDialogueCommand(List<int> dialogueIndexes)
    {
        _dialogueIndexes = dialogueIndexes;
    }

    public override void Execute(GameSession gameSession)
    {
        // AddRange keeps duplicates and adds to the end; CompleteDialoguesCommand later removes
        // every copy.
        gameSession.PlayerProgress.TownDialoguesState.List.AddRange(_dialogueIndexes);
    }
}
