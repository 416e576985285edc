/*
 * Chain entry that, after base.OnEnter, gets or creates the CNYPopupUI, initializes it with the
 * puzzle model given at construction and shows it as a window.
 */
namespace SelfOrderableEventChain.Entries.Puzzles.CNY
{
    using GameEvents.Puzzle.UI;
    using LoadableContent.Puzzle.Logic;
    using SelfOrderableEventChain.Resumers;

    internal class PuzzleCNYTownPopup : ChainEntry<StandardChainResumer>
    {
        private readonly PuzzleModel _model;

        public PuzzleCNYTownPopup(PuzzleModel model) : base(ChainEntryId.popup_PUZZLE)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Initialize returns the UI, which lets ShowWindow chain directly on it.
            UiManager.GetOrCreateUi<CNYPopupUI>(this.GameSession).Initialize(_model).ShowWindow();
        }

        public override bool IsInstant() => false;
    }
}
