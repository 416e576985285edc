/*
 * Links Unity's late-binding sprite atlas requests and path-based asset lookups to a resources
 * keeper that lives in an additively loaded scene. The constructor subscribes to the
 * SpriteAtlasManager events, and InitKeeper loads the keeper scene. The keeper's Awake then sets
 * `resources` and calls OnKeeperInited, which raises event_ResourcesLoaded, replays stored atlas
 * requests and registers audio clips with the sound controller. Dispose tears this down in
 * reverse.
 */
using Weldavo.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

namespace Match3
{
    public class Match3Resources
    {
        private readonly GameSession _gameSession;
        /// <summary>
        /// Null until the keeper's Awake assigns it; until then Load returns null.
        /// </summary>
        public Match3ResourcesKeeper resources;

        public Match3Resources(GameSession gameSession)
        {
            SpriteAtlasManager.atlasRequested += OnAtlasRequested;
            SpriteAtlasManager.atlasRegistered += OnAtlasRegistered;
            _gameSession = gameSession;
        }

        public void InitKeeper()
        {
            // The additive load keeps the current scene. The link is only complete once the
            // keeper's Awake sets `resources` and calls OnKeeperInited.
            ScenesProxy.LoadScene(_gameSession.Match3ContextKeeper.Current.GetMatch3ResourcesKeeperScene(), LoadSceneMode.Additive);
        }

        /// <summary>
        /// The empty lambda lets the event be raised with no subscribers without a
        /// NullReferenceException.
        /// </summary>
        public event System.Action event_ResourcesLoaded = () => { };

        public void OnKeeperInited()
        {
            event_ResourcesLoaded();
            resources.ProcessAtlasRequests(_gameSession);
            foreach (var info in resources.audioClips)
            {
                _gameSession.SoundController.TryAddClipToProvider(info.key, info.clip);
            }
        }

        /// <summary>
        /// Handles atlases Unity asks for at runtime. If the keeper has no atlas of that name, an
        /// error is logged and the callback is never invoked.
        /// </summary>
        private void OnAtlasRequested(string atlasName, System.Action<SpriteAtlas> callback)
        {
            var atlas = resources.GetAtlas(atlasName);
            if (atlas == null)
            {
                Debug.LogError("Requested: " + atlasName);
                return;
            }

            Debug.Log("Requested: " + atlasName);
            callback(atlas);
        }

        private void OnAtlasRegistered(SpriteAtlas atlas)
        {
            Debug.LogError("Loaded: " + atlas.name);
        }

        public void Dispose()
        {
            Object.Destroy(resources.gameObject);
            ScenesProxy.UnloadScene(_gameSession.Match3ContextKeeper.Current.GetMatch3ResourcesKeeperScene());
            SpriteAtlasManager.atlasRequested -= OnAtlasRequested;
            SpriteAtlasManager.atlasRegistered -= OnAtlasRegistered;
        }

        public Object Load(string path)
        {
            if (resources == null)
            {
                return null;
            }

            return resources.GetObj(path);
        }

        /// <summary>
        /// Returns the asset itself if it is a T, or a T component on it if the asset is a
        /// GameObject; otherwise null. For example, Load&lt;Animator&gt; on a prefab path returns
        /// that prefab's Animator.
        /// </summary>
        public T Load<T>(string path) where T : Object
        {
            var obj = Load(path);

            if (obj == null)
            {
                return null;
            }

            if (obj as T != null)
            {
                return obj as T;
            }

            if (obj as GameObject != null)
            {
                return (obj as GameObject).GetComponent<T>();
            }

            return null;
        }
    }
}
