/*
 * Moves the player to a world. The event's world index is mapped to that world's first level,
 * which becomes the current level. The town view is then switched to the world derived from the
 * updated progress, and the current-level view is refreshed.
 */
using Weldavo.Core.Singleton;
using Events.UIEvents.Town;
using Town;
using Town.Management;

namespace EventHandlers
{
    internal class SetWorldHandler : EventHandler<SetWorldEvent>
    {
        private readonly TownViewSystem _townViewSystem;

        public SetWorldHandler(TownViewSystem townViewSystem)
        {
            _townViewSystem = townViewSystem;
        }

        public override void Handle(GameSession gameSession, SetWorldEvent e)
        {
            var firstLevelIndexOfWorld = SOSingleton<WorldsMapping>.Instance.GetFirstLevelIndexOfWorld(e.Index);
            gameSession.PlayerProgress.SetCurrentLevel(firstLevelIndexOfWorld);
            // The world is read back from progress rather than from the event index, so this must
            // run after SetCurrentLevel.
            _townViewSystem.SetWorld(
                SOSingleton<WorldsMapping>.Instance.GetWorld(gameSession.PlayerProgress.Match3ProgressState));
            new CurrentLevelView(gameSession).Set(_townViewSystem);
        }
    }
}
