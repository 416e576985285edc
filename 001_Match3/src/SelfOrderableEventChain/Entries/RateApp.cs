/*
 * Chain entry that records the rate-app showing in RateAppState, then raises an
 * OpenRateAppDialogueEvent carrying the from-story flag and a null second argument.
 */
namespace SelfOrderableEventChain.Entries
{
    using SelfOrderableEventChain.Resumers;

    internal class RateApp : ChainEntry<RateAppResumer>
    {
        private readonly bool IsFromStory;

        public RateApp(bool isFromStory) : base(ChainEntryId.popup_RATE_APP)
        {
            IsFromStory = isFromStory;
        }

        public override void OnEnter()
        {
            GameSession.PlayerProgress.RateAppState.OnShow(GameSession);
            Events.UIEvents.UIEventManager.OnEvent(new OpenRateAppDialogueEvent(IsFromStory, null));
        }

        public override bool IsInstant() => false;
    }
}
