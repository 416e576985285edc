/*
 * Starts the tournament tutorial by flagging the model. If game data has the model's dialogue, it
 * plays that dialogue first. Either way, it then marks the initial dialogue state for the
 * tournament mode and shows the model.
 */
using LoadableContent.Tournament;
using SelfOrderableEventChain.Resumers;
using UI.StoriesTownTutorialUI;

namespace SelfOrderableEventChain.Entries
{
    internal class TournamentTutorial : ChainEntryStandard
    {
        private readonly TournamentModel _model;

        public TournamentTutorial(TournamentModel model) : base(ChainEntryId.tutorial_Tournament)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            var dialogue = this.GameSession.GameData.GetDialogue(_model.Dialogue);

            _model.TutorialInitiate = true;
            // Both branches run the same command and then Show. With a dialogue, they wait for its
            // callback first.
            if (dialogue != null)
            {
                Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Town.OpenDialogueEvent(dialogue, () =>
                {
                    this.GameSession.CommandProcessor.Execute(new SetTOInitialDialogueStateCommand(_model.TournamentMode, true));
                    _model.Show();
                }));
            }
            else
            {
                this.GameSession.CommandProcessor.Execute(new SetTOInitialDialogueStateCommand(_model.TournamentMode, true));
                _model.Show();
            }
        }

        public override bool IsInstant() => false;
    }
}
