using UnityEngine.SceneManagement;

namespace Weldavo.Core
{
    /// <summary>The one way the game loads and unloads its scenes.</summary>
    public static class ScenesProxy
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            SceneManager.LoadScene(sceneName, mode);
        }

        public static void UnloadScene(string sceneName)
        {
            SceneManager.UnloadSceneAsync(sceneName);
        }
    }
}
