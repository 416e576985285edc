// Stand-in for Unity's SceneManagement. Scenes are not written here: loading one records it as loaded (a Single
// load first destroys every object not kept by DontDestroyOnLoad) and raises sceneLoaded, where a host that plays
// the engine's part (the start example, a test) may build the scene's objects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null && SceneManager.Loaded.Contains(name);
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        internal static readonly List<string> Loaded = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = Loaded.FirstOrDefault() ?? "" };
        public static Scene GetSceneByName(string name) => Loaded.Contains(name) ? new Scene { name = name } : default;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.All.Where(g => g.transform.parent == null && !g._dontDestroyOnLoad).ToList())
                    Object.DestroyNow(go);
                Loaded.Clear();
            }
            Loaded.Add(sceneName);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, mode);
        }

        /// <summary>Unloads a loaded scene: its record goes (its objects are not tracked per scene here).</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!Loaded.Remove(sceneName)) return null;
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.After(0f, () => { LoadScene(sceneName, mode); op.Complete(); });
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
