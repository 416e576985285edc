/*
 * Loads one scene in place of all open scenes at low background priority as soon as it is entered.
 * It switches to _stateAfterLoad once that state is ready and the scene reports loaded, with no
 * loading UI, delay or asset cleanup.
 */
using System;
using UnityEngine;
using Weldavo.Core;

public class SceneLoaderState : GameStateBase
{
	string _sceneName;
	GameStateBase _stateAfterLoad;

public SceneLoaderState(GameSession gameSession,
			GameStateBase stateAfterLoad, string sceneName)
	: base(gameSession)
	{
		_sceneName = sceneName;
		_stateAfterLoad = stateAfterLoad;
}

	public override void OnEnter()
{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		ScenesProxy.LoadScene(_sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
}

	public override void OnUpdate()
	{
		// Checked on each update until the next state is ready and the scene is loaded at the same
		// time.
		if (!_stateAfterLoad.IsReady())
		{
			return;
		}

		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName(_sceneName).isLoaded)
		{
			this.GameSession.FSM.SetState(_stateAfterLoad);
		}


	}

	public override void OnExit() {}

	protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
	{
		BaseOnUiEvent(e);
	}
}
