/*
 * Chain entry for the tournament's initial reward popup. Entering only calls Show on the
 * tournament model, and the entry is typed with TournamentInitialRewardResumer.
 */
namespace SelfOrderableEventChain.Entries
{
    using LoadableContent.Tournament;
    using SelfOrderableEventChain.Resumers;

    internal class TournamentInitialReward : ChainEntry<TournamentInitialRewardResumer>
    {
        private readonly TournamentModel _model;

        public TournamentInitialReward(TournamentModel model) 
            : base(ChainEntryId.popup_TOURNAMENT_INITIAL_REWARD)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            _model.Show();
        }

        public override bool IsInstant() => false;
    }
}
