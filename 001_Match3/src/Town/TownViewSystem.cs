using Weldavo.Core;
using Town.Buildings;
using Town.Buildings.View;
using Town.Management;
using Town.Views;
using UnityEngine.SceneManagement;

namespace Town
{
    /// <summary>
    /// Keeps the one world scene that is loaded (a world scene stays loaded across town visits until cleared)
    /// and shows its buildings in the states a world model gives.
    /// </summary>
    public class TownViewSystem
    {
        private static int _loadedWorldIndex = -1;
        private static string _loadedSceneName;
        private static WorldView _current;
        private static System.Action<WorldView> _pendingOnLoad;

        private WorldModel _model;

        /// <summary>Unloads the loaded or loading world scene, before another world is loaded.</summary>
        public static void Clear()
        {
            if (_pendingOnLoad != null)
            {
                WorldView.event_OnLoad -= _pendingOnLoad;
                _pendingOnLoad = null;
            }
            if (_loadedSceneName != null)
            {
                ScenesProxy.UnloadScene(_loadedSceneName);
            }
            _loadedWorldIndex = -1;
            _loadedSceneName = null;
            _current = null;
        }

        public bool WorldIsLoaded(WorldsMapping.World world)
        {
            return _current != null && _loadedWorldIndex == world.Index;
        }

        public void ActivateCurrentWorld()
        {
            _current.gameObject.SetActive(true);
        }

        public WorldView GetCurrent()
        {
            return _current;
        }

        public void OnWorldLoaded(WorldsMapping.World world, WorldView worldView)
        {
            _loadedWorldIndex = world.Index;
            _loadedSceneName = world.SceneName;
            _current = worldView;
            ActivateCurrentWorld();
            if (_model != null)
            {
                Apply(_model);
            }
        }

        /// <summary>Shows the given world: at once when it is loaded, else once its scene has loaded.</summary>
        public void SetWorld(WorldsMapping.World world)
        {
            if (WorldIsLoaded(world))
            {
                ActivateCurrentWorld();
                return;
            }

            Clear();
            System.Action<WorldView> onLoad = null;
            onLoad = worldView =>
            {
                if (worldView.gameObject.scene.name != world.SceneName)
                {
                    return;
                }
                WorldView.event_OnLoad -= onLoad;
                _pendingOnLoad = null;
                OnWorldLoaded(world, worldView);
            };
            _pendingOnLoad = onLoad;
            WorldView.event_OnLoad += onLoad;
            _loadedSceneName = world.SceneName;
            ScenesProxy.LoadScene(world.SceneName, LoadSceneMode.Additive);
        }

        /// <summary>Sets every building of the world to its state in the model (kept for a world still loading).</summary>
        public void UpdateView(WorldModel model)
        {
            _model = model;
            if (_current != null)
            {
                Apply(model);
            }
        }

        private void Apply(WorldModel model)
        {
            var views = _current.BuildingViews.List;
            for (int i = 0; i < views.Count; i++)
            {
                switch (model.GetState(i))
                {
                    case BuildingState.Opened:
                        new Opened(views[i], this).OnEnter();
                        break;
                    case BuildingState.Open:
                        new Open(views[i], this).OnEnter();
                        break;
                    default:
                        new Closed(views[i], this).OnEnter();
                        break;
                }
            }
        }
    }
}
