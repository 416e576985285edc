/*
 * Plays the opening comic, index 0 with an empty prefab id. On completion it marks the initial
 * comic done, saves progress and resumes through Chain.Resume. Skips and completions are logged to
 * the first-session funnel only during a first session.
 */
namespace SelfOrderableEventChain.Entries
{
    using Welrafen.Analytics;
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using SelfOrderableEventChain.Resumers;

    internal class InitialComics : ChainEntryStandard
    {
        public InitialComics() : base(ChainEntryId.comics_INITIAL)
        {
        }

        public override void OnEnter()
        {
            UIEventManager.OnEvent(new OpenComicsPlayerUIEvent(0, string.Empty, Skipped, Complete));
        }

        /// <summary>
        /// Saving comes before Chain.Resume, so InitialComicsCompleted is saved before the chain
        /// moves on.
        /// </summary>
        private void Complete()
        {
            if (GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.ComicsFinished));
            }

            this.GameSession.PlayerProgress.ComicsState.InitialComicsCompleted = true;
            this.GameSession.PlayerProgress.SavePlayerProgress(false);
            Chain.Resume(new StandardChainResumer());
        }

        /// <summary>
        /// Only logs the skipped page with ComicsSkipped. It changes no progress and does not
        /// resume the chain.
        /// </summary>
        private void Skipped(int page)
        {
            if (GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.ComicsSkipped, page));
            }
        }

        public override bool IsInstant() => false;
    }
}
