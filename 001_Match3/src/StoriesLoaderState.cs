/*
 * Scene-loading state that shows the stories loading screen, passing every argument unchanged to
 * the generic loader.
 */
using UI.Stories.LoadingUI;
using UnityEngine.SceneManagement;

public class StoriesLoaderState : LevelLoaderStateBase<StoriesLoadingUI> {
    public StoriesLoaderState(GameSession gameSession, GameStateBase stateAfterLoad, string sceneName, bool destroyLevelLoadingUI = true) : base(gameSession, stateAfterLoad, sceneName, destroyLevelLoadingUI) {
    }
}
