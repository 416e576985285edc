/*
 * Chain entry for the tournament's result reward popup. Entering only calls Show on the tournament
 * model, and the entry is typed with TournamentResultRewardResumer.
 */
namespace SelfOrderableEventChain.Entries
{
    using LoadableContent.Tournament;
    using SelfOrderableEventChain.Resumers;

    internal class TournamentResultReward : ChainEntry<TournamentResultRewardResumer>
    {
        private readonly TournamentModel _model;

        public TournamentResultReward(TournamentModel model) 
            : base(ChainEntryId.popup_TOURNAMENT_RESULT_REWARD)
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
