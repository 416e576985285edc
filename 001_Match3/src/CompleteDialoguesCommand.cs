/*
 * Removes the given dialogue indexes from the player's town dialogue list.
 */
using System.Collections.Generic;

internal class CompleteDialoguesCommand : CommandBase
{
   private readonly List<int> _dialogueIndexes;

   public CompleteDialoguesCommand(List<int> dialogueIndexes)
   {
      _dialogueIndexes = dialogueIndexes;
   }

   public override void Execute(GameSession gameSession)
   {
      // RemoveAll drops every copy of a listed index, so duplicates added by ShowDialogueCommand
      // all go.
      gameSession.PlayerProgress.TownDialoguesState.List.RemoveAll(i => _dialogueIndexes.Contains(i));
   }
}
