/*
 * Starts the puzzle town tutorial. It sets TutorialInitiate on the puzzle model, then initializes
 * PuzzleCNYTownTutorialUI with that model and shows it through InstantShow.
 */
namespace SelfOrderableEventChain.Entries.Puzzles.CNY
{
    using LoadableContent.Puzzle.Logic;
    using LoadableContent.Puzzle.UI;
    using SelfOrderableEventChain.Resumers;

    internal class PuzzleCNYTownTutorial : ChainEntry<StandardChainResumer>
    {
        private readonly PuzzleModel _model;

        public PuzzleCNYTownTutorial(PuzzleModel model) : base(ChainEntryId.tutorial_PUZZLE)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The flag is set before the UI is initialized with the model.
            _model.TutorialInitiate = true;
            UiManager.GetOrCreateUi<PuzzleCNYTownTutorialUI>(this.GameSession).Initialize(_model).InstantShow();
        }

        public override bool IsInstant() => false;
    }
}
