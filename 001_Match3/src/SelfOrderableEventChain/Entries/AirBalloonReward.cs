/*
 * Non-instant chain entry that opens the air balloon window when entered; its CanResume accepts
 * only AirBalloonResumer instances.
 */
namespace SelfOrderableEventChain.Entries
{
    internal class AirBalloonReward : ChainEntry<Resumers.AirBalloonResumer>
    {
        public AirBalloonReward() : base(ChainEntryId.popup_AIRBALLOON_REWARD)
        {
        }

        public override void OnEnter()
        {
            var gameSession = GameSession;

            gameSession.PlayerProgress.AirBalloonState.OpenWindow();
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
