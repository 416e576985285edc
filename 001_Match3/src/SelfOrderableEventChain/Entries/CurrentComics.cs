/*
 * Plays the comic for the player's current world and, when it completes, marks it done, saves
 * progress and resumes the event chain. The world is looked up from Match3 progress through the
 * WorldsMapping singleton.
 */
namespace SelfOrderableEventChain.Entries
{
    using Weldavo.Core.Singleton;
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using SelfOrderableEventChain.Resumers;
    using Town.Management;

    internal class CurrentComics : ChainEntryStandard
    {
        public CurrentComics() : base(ChainEntryId.comics_CURRENT)
        {
        }

        public override void OnEnter()
        {
            // The world is resolved from progress each time the entry is entered, so it matches
            // the progress at that moment.
            var currentWorld = SOSingleton<WorldsMapping>.Instance.GetWorld(this.GameSession.PlayerProgress.Match3ProgressState);

            // The page callback ignores its argument. Only the completion callback changes state,
            // in the order mark, save, resume.
            UIEventManager.OnEvent(new OpenComicsPlayerUIEvent(currentWorld.Index, currentWorld.ViewPrefab, (page) => { }, (() =>
            {
                this.GameSession.PlayerProgress.ComicsState.CurrentComicsCompleted = true;
                this.GameSession.PlayerProgress.SavePlayerProgress(false);
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            })));
        }

        public override bool IsInstant() => false;
    }
}
