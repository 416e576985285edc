/*
 * Two chain entries load a town world and resume the event chain once it is ready.
 * CurrentWorldLoader uses the world for the player's Match3 progress, and PreviousWorldLoader uses
 * the previous world. If TownViewSystem already has the world loaded, the world is activated and
 * handled at once. Otherwise the town view is cleared, a handler subscribes to WorldView's static
 * load event, and the scene is loaded additively. Both derive from the abstract WorldLoader, which
 * reports false from IsInstant.
 */
namespace SelfOrderableEventChain.Entries
{
    using Weldavo.Core;
    using Weldavo.Core.Singleton;
    using SelfOrderableEventChain.Resumers;
    using Town;
    using Town.Management;
    using UnityEngine.SceneManagement;

    internal class CurrentWorldLoader : WorldLoader
    {
        private readonly TownViewSystem _townViewSystem;
        /// <summary>
        /// Set in OnEnter and read again in OnWorldLoaded, which may run later from the load event.
        /// </summary>
        private WorldsMapping.World _world;

        public CurrentWorldLoader(TownViewSystem townViewSystem) : base(ChainEntryId.world_CURRENT)
        {
            _townViewSystem = townViewSystem;
        }

        public override void OnEnter()
        {
            _world = SOSingleton<WorldsMapping>.I.GetWorld(this.GameSession.PlayerProgress.Match3ProgressState);

            if (_townViewSystem.WorldIsLoaded(_world))
            {
                _townViewSystem.ActivateCurrentWorld();
                OnWorldLoaded(_townViewSystem.GetCurrent());
            }
            else
            {
                TownViewSystem.Clear();
                // Subscribing before LoadScene ensures the handler is in place when the scene
                // raises its load event.
                WorldView.event_OnLoad += OnWorldLoaded;
                ScenesProxy.LoadScene(_world.SceneName, LoadSceneMode.Additive);
            }
        }

        private void OnWorldLoaded(WorldView worldView)
        {
            // Unsubscribing first keeps later world loads from calling this entry again, since the
            // event is static.
            WorldView.event_OnLoad -= OnWorldLoaded;

            // CurrentLevelView is created before the world is registered with TownViewSystem but
            // applied only after.
            var currentLevelView = new CurrentLevelView(this.GameSession);

            _townViewSystem.OnWorldLoaded(_world, worldView);

            currentLevelView.Set(_townViewSystem);

            this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
        }
    }

    internal class PreviousWorldLoader : WorldLoader
    {
        private readonly TownViewSystem _townViewSystem;
        /// <summary>
        /// Set in OnEnter from GetPreviousWorld and reused in OnWorldLoaded.
        /// </summary>
        private WorldsMapping.World _world;

        public PreviousWorldLoader(TownViewSystem townViewSystem) : base(ChainEntryId.world_PREVIOUS)
        {
            _townViewSystem = townViewSystem;
        }

        public override void OnEnter()
        {
            _world = SOSingleton<WorldsMapping>.I.GetPreviousWorld(this.GameSession.PlayerProgress.Match3ProgressState);

            if (_townViewSystem.WorldIsLoaded(_world))
            {
                _townViewSystem.ActivateCurrentWorld();
                OnWorldLoaded(_townViewSystem.GetCurrent());
            }
            else
            {
                TownViewSystem.Clear();
                WorldView.event_OnLoad += OnWorldLoaded;
                ScenesProxy.LoadScene(_world.SceneName, LoadSceneMode.Additive);
            }
        }

        private void OnWorldLoaded(WorldView worldView)
        {
            // Removed first so that later loads raised by the static event do not reach this
            // entry.
            WorldView.event_OnLoad -= OnWorldLoaded;

            var lastClosed = new LastClosed();

            _townViewSystem.OnWorldLoaded(_world, worldView);

            // LastClosed is applied only after the world has been registered with TownViewSystem.
            lastClosed.Set(_townViewSystem);

            this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
        }
    }

    internal abstract class WorldLoader : ChainEntryStandard
    {
        protected WorldLoader(ChainEntryId id) : base(id)
        {
        }

        public override bool IsInstant() => false;
    }
}
