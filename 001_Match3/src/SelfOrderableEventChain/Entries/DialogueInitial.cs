/*
 * Opens the first dialogue returned by GetDialogues(0) and resumes the event chain with a
 * StandardChainResumer once the dialogue's callback runs.
 */
namespace SelfOrderableEventChain.Entries
{
    using Welrafen.MCMU.GD;
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using SelfOrderableEventChain.Resumers;

    internal class DialogueInitial : ChainEntryStandard
    {
        public DialogueInitial() : base(ChainEntryId.dialogue_INITIAL)
        {
        }

        public override void OnEnter()
        {
            // GetDialogues(0) must return at least one dialogue, and only index 0 is used.
            DialogueContainer dialogue = this.GameSession.GameData.GetDialogues(0)[0];
            UIEventManager.OnEvent(new OpenDialogueEvent(dialogue, () =>
            {
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            }));
        }

        public override bool IsInstant() => false;
    }
}
