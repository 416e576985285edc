/*
 * Shows a loading screen, waits ten updates, then loads one scene in place of all open scenes at
 * low background priority, and switches the state machine to _stateAfterLoad once that state
 * reports ready and the scene is loaded. The two constructors differ only in the UI path they use.
 * OnEnter also clears DOTween, and OnEnter and OnExit both optionally free unused assets. OnExit
 * uses the window that OnEnter created.
 */
using System;
using UnityEngine;
using Weldavo.Core;
using UI;
using UI.LevelLoadingUI;
using DG.Tweening;

public class LevelLoaderState : GameStateBase
{
	private readonly Utils.UIPath _uiPath;
	string _sceneName;
	GameStateBase _stateAfterLoad;
	bool _destroyLevelLoadingUI;
	bool _unloadUnusedAssets;
	UI.ScreenUIBase _window;

	public LevelLoaderState (Utils.UIPath uiPath, GameSession gameSession,
		GameStateBase stateAfterLoad, string sceneName,
		bool destroyLevelLoadingUI = true, bool unloadUnusedAssets = true)
	    : base(gameSession)
	{
		_uiPath = uiPath;
		
		_sceneName = sceneName;
		_stateAfterLoad = stateAfterLoad;
		_destroyLevelLoadingUI = destroyLevelLoadingUI;
		_unloadUnusedAssets = unloadUnusedAssets;
    }


	public LevelLoaderState(GameSession gameSession,
		GameStateBase stateAfterLoad, string sceneName,
		bool destroyLevelLoadingUI = true, bool unloadUnusedAssets = true)
	    : base(gameSession)
	{
		// Without an explicit path, the screen is resolved from the LevelLoadingUI type.
		_uiPath = Utils.UIPath.FromType<LevelLoadingUI>();
		
		_sceneName = sceneName;
		_stateAfterLoad = stateAfterLoad;
		_destroyLevelLoadingUI = destroyLevelLoadingUI;
		_unloadUnusedAssets = unloadUnusedAssets;
    }

	public override void OnEnter()
	{
		_window = ScreenUIBase.InitializeAndShow<ScreenUIBase>(this.GameSession, _uiPath);
		ScreenUIBase.ClearDepth();

		// Passing true makes DOTween kill every tween and also remove its own runtime object.
		DOTween.Clear(true);

		if (_unloadUnusedAssets)
		{
			// The first collection drops managed references so UnloadUnusedAssets can find more
			// unreferenced assets, and the second collects what the unload released.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}

	}

	/// <summary>
	/// The load starts on the 11th OnUpdate call: calls 1 to 10 only increment this counter.
	/// </summary>
	int passedUpdates = 0;
	bool sceneLoadStarted;

	public override void OnUpdate()
	{
		if(passedUpdates < 10)
		{
			passedUpdates++;
			return;
		}

		if (!sceneLoadStarted)
		{
			sceneLoadStarted = true;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			// After starting the load this returns, so the ready and loaded checks begin on the
			// next update.
			ScenesProxy.LoadScene(_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
			return;
		}

		// Both conditions must hold on the same update, and they are checked again on each update
		// until they do.
		if (!_stateAfterLoad.IsReady())
		{
			return;
		}

		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(_sceneName).isLoaded)
		{
			this.GameSession.FSM.SetState(_stateAfterLoad);
		}
	}

	public override void OnExit()
	{
		if (_destroyLevelLoadingUI)
		{
			// When false, the loading window is left on screen for the next state to deal with.
			_window.Destroy();
		}

		if (_unloadUnusedAssets)
		{
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}

	protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
	{
	}
}
