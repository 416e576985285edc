/*
 * Chain entry for the tournament tutorial. It expects an active tournament and plays that
 * tournament's initial dialogue if GameData has one. It then marks the initial dialogue state as
 * done and raises ShowTOClickedEvent.
 */
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using Events.UIEvents.Town;

namespace SelfOrderableEventChain.Entries
{
    internal class TornamentTutorial : ChainEntryStandard
	{
		public TornamentTutorial() : base(ChainEntryId.tutorial_Tournament)
		{
		}

		public override void OnEnter()
		{
			TOModel tournament = GameSession.TOManager.GetActive();
			string id = tournament.Config.InitialDialogueId;
			var dialogueContainer = GameSession.GameData.GetDialogue(id);
			// Without a dialogue the same two steps run at once; with one they run in the
			// dialogue's close callback.
			if(dialogueContainer == null)
			{
				GameSession.CommandProcessor.Execute(new SetTOInitialDialogueStateCommand(tournament.Config.TournamentType, true));
				UIEventManager.OnEvent(new ShowTOClickedEvent(tournament.State.Id));
				return;
			}
			var openDialogueEvent = new OpenDialogueEvent(dialogueContainer, () => 
			{
				GameSession.CommandProcessor.Execute(new SetTOInitialDialogueStateCommand(tournament.Config.TournamentType, true));
				UIEventManager.OnEvent(new ShowTOClickedEvent(tournament.State.Id));
			});
			UIEventManager.OnEvent(openDialogueEvent);
		}

		public override bool IsInstant()
		{
			return false;
		}
	}
}
