/*
 * Game state that shows a loading screen of type T, removes other UI, then loads a scene
 * asynchronously with activation held back and hands control to a follow-up state. Loading starts
 * only after ten updates. The scene is allowed to activate once the follow-up state reports ready
 * and the load has reached 0.9, and the state machine switches when the load is done.
 */
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoaderStateBase<T> : GameStateBase where T : ScreenUIBase {

	AsyncOperation _async;
	string _sceneName;
	GameStateBase _stateAfterLoad;
	bool _destroyLevelLoadingUI;
	ScreenUIBase _window;

	public LevelLoaderStateBase(GameSession gameSession, GameStateBase stateAfterLoad, string sceneName, bool destroyLevelLoadingUI = true) : base(gameSession) {
		_sceneName = sceneName;
		_stateAfterLoad = stateAfterLoad;
		_destroyLevelLoadingUI = destroyLevelLoadingUI;
	}

	public override void OnEnter() {
		_window = ScreenUIBase.InitializeAndShow<T>(GameSession);

		UiManager.DestroyOther<T>();
		ScreenUIBase.ClearDepth();
		_async = null;
	}

	int passedUpdates;
	private bool sceneLoadStarted;
	public override void OnUpdate() {
		if(passedUpdates < 10) {
			passedUpdates++;
			return;
		}
		
		if(!sceneLoadStarted) {
			sceneLoadStarted = true;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			_async = SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Single);
			_async.allowSceneActivation = false;
			return;
		} 

		if(!_stateAfterLoad.IsReady()) {
			return;
		}
		
		if(_async.isDone) {
			GameSession.FSM.SetState(_stateAfterLoad);
		} else if(_async.progress >= 0.9f) {
			_async.allowSceneActivation = true;
		}
	}
	
	public override void OnExit() {
		// When false, the loading window outlives this state for the next one to use.
		if(_destroyLevelLoadingUI) {
			_window.Destroy();
		}
	}

	protected override void OnUiEvent(Events.UIEvents.UIEventBase e) {
	}
}
