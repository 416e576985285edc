/*
 * Chain entry that shows a puzzle points reward through the model. It picks the premium or the
 * simple variant from the flag passed at construction.
 */
namespace SelfOrderableEventChain.Entries.Puzzles
{
    using LoadableContent.Puzzle.Logic;
    using SelfOrderableEventChain.Resumers;

    internal class PuzzlePointsReward : ChainEntry<StandardChainResumer>
    {
        private readonly PuzzleModel _model;
        /// <summary>
        /// True selects ShowPremiumPointsReward and false selects ShowSimplePointsReward. The
        /// choice is fixed for the entry's lifetime.
        /// </summary>
        private readonly bool _premium;

        public PuzzlePointsReward(PuzzleModel model, bool premium) : base(ChainEntryId.popup_PUZZLE_POINTS_REWARD)
        {
            _model = model;
            _premium = premium;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (_premium)
            {
                _model.ShowPremiumPointsReward();
            }
            else
            {
                _model.ShowSimplePointsReward();
            }
        }

        public override bool IsInstant() => false;
    }
}
