/*
 * A debug handler that jumps the player to the first level of a chosen world and shows that world.
 * It sets the current level and resolves the world from the updated progress. It then either
 * reactivates the world that is already loaded, or clears the town views and loads the world's
 * scene additively. Both paths end in OnWorldLoaded, which reads the _world and _gameSession
 * values that Handle stored.
 */
using Weldavo.Core;
using Weldavo.Core.Singleton;
using Events.UIEvents.Town;
using Town;
using Town.Management;
using UnityEngine.SceneManagement;

namespace EventHandlers
{
    class DBG_SetWorldHandler : EventHandler<DBG_SetWorldEvent>
    {
        private readonly TownViewSystem _townViewSystem;
        private WorldsMapping.World _world;
        private GameSession _gameSession;
        public DBG_SetWorldHandler(TownViewSystem townViewSystem)
        {
            _townViewSystem = townViewSystem;
        }

        public override void Handle(GameSession gameSession, DBG_SetWorldEvent e)
        {
            _gameSession = gameSession;
            var index = SOSingleton<WorldsMapping>.Instance.GetFirstLevelIndexOfWorld(e.Index);
            gameSession.PlayerProgress.SetCurrentLevel(index);
            _world = SOSingleton<WorldsMapping>.I.GetWorld(gameSession.PlayerProgress.Match3ProgressState);
            if (_townViewSystem.WorldIsLoaded(_world))
            {
                _townViewSystem.ActivateCurrentWorld();
                OnWorldLoaded(_townViewSystem.GetCurrent());
            }
            else
            {
                TownViewSystem.Clear();
                // The handler subscribes before the load starts so the static load event is not
                // missed. OnWorldLoaded unsubscribes again, so a later world load does not rerun
                // it.
                WorldView.event_OnLoad += OnWorldLoaded;
                ScenesProxy.LoadScene(_world.SceneName, LoadSceneMode.Additive);
            }
        }

        private void OnWorldLoaded(WorldView worldView)
        {
            WorldView.event_OnLoad -= OnWorldLoaded;
            var currentLevelView = new CurrentLevelView(_gameSession);
            _townViewSystem.OnWorldLoaded(_world, worldView);
            currentLevelView.Set(_townViewSystem);
        }
    }
}
