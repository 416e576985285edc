/*
 * Opens the dialogue whose id is the first item of the town dialogues list and resumes the chain
 * when its callback runs. The lookup matches DialogueCurrentWorld, and only the entry id differs.
 */
namespace SelfOrderableEventChain.Entries
{
    using Welrafen.MCMU.GD;
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using SelfOrderableEventChain.Resumers;

    internal class DialoguePreviousWorld : ChainEntryStandard
    {
        public DialoguePreviousWorld() : base(ChainEntryId.dialogue_PREVIOUS_WORLD)
        {
        }

        public override void OnEnter()
        {
            // The list must be non-empty, and only index 0 is read.
            int dialogueId = this.GameSession.PlayerProgress.TownDialoguesState.List[0];
            DialogueContainer dialogue = this.GameSession.GameData.GetDialogue(dialogueId);
            UIEventManager.OnEvent(new OpenDialogueEvent(dialogue, () =>
            {
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            }));
        }  

        public override bool IsInstant() => false;
    }
}
