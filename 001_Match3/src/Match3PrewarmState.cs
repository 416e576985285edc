/*
 * Prepares a match-3 level before play and then hands over to Match3State. OnEnter shows a screen,
 * starts the background and match-3 resource loads, and gets a window-prewarm container. OnUpdate
 * loads a windows container scene additively, waits for that scene's WindowsContainer and for the
 * resources event, and then prewarms windows and requests the HUD. _blockedCount counts background
 * and HUD requests whose callbacks have not run yet. The switch waits for more than
 * FramesToPrewarm counted updates with no pending requests. OnExit removes the container and its
 * scene and destroys the screen.
 */
using System;
using UI;
using Match3;
using Weldavo.Core;

public class Match3PrewarmState : GameStateBase
{
	/// <summary>
	/// Counted updates that must pass before the switch. Only updates that reach the prewarm step
	/// are counted.
	/// </summary>
	const int FramesToPrewarm = 5;
	private readonly Utils.UIPath _uiPath;
	readonly Match3ContextBase _match3Context;

	UI.ScreenUIBase _window;
	readonly StartBoostersInfo _startBoosters;

	ResourceManager_test _resourcesManager;

	UIPrewarmContainer _uiPrewarmContainer;

	int _framesPassed;

	/// <summary>
	/// Raised before each request and lowered in that request's completion callback.
	/// </summary>
	int _blockedCount;

	public Match3PrewarmState(Utils.UIPath uiPath, GameSession gameSession, Match3ContextBase match3Context, StartBoostersInfo startBoosters) : base(gameSession)
	{
		_uiPath = uiPath;
		_match3Context = match3Context;
		_startBoosters = startBoosters;
    }

	public override string GameMode
	{
		get
		{
			return GetGameMode(this._match3Context.Type);
		}
	}

	public override string ContentID
	{
		get
		{
			return _match3Context.LevelStructure.GetGroupId();
		}
	}

	public override string Screen
	{
		get
		{
			return SCREEN_MATCH3;
		}
	}


	public override void OnEnter()
	{
		_window = ScreenUIBase.InitializeAndShow<ScreenUIBase>(this.GameSession, _uiPath);

		LoadMatch3Resources();

		_uiPrewarmContainer = M3Core.PrewarmWindows(_match3Context);
	}

	void LoadMatch3Resources()
	{
		_blockedCount++;
		// The count is raised first, so the switch in OnUpdate also waits for this background's
		// Completed callback.
		Match3Background.instance.Set(GameSession.Match3ContextKeeper.Current.GetMatch3BackgroundPath()).Completed += (x)=>
		{
			_blockedCount--;
		};

		// Stored in the static M3Core field. Match3State later disposes it and sets it to null.
		// The handler is attached before InitKeeper so it is in place when loading begins.
		M3Core.Match3Resources = new Match3Resources(GameSession);
		M3Core.Match3Resources.event_ResourcesLoaded += Prewarm;
		M3Core.Match3Resources.InitKeeper();
	}

	void Prewarm()
	{
		// Detaches itself so it runs once. A non-null _resourcesManager is what OnUpdate waits
		// for.
		M3Core.Match3Resources.event_ResourcesLoaded -= Prewarm;

		_resourcesManager = new ResourceManager_test();
	}


	bool windowsContainerLoadStarted;
	public override void OnUpdate()
	{
		// The first update only starts the additive scene load and returns.
		if(!windowsContainerLoadStarted)
		{
			ScenesProxy.LoadScene(_match3Context.GetMatch3PrewarmWindowsContainerScene(), UnityEngine.SceneManagement.LoadSceneMode.Additive);
			windowsContainerLoadStarted = true;
			return;
		}

		if(WindowsContainer.instance == (null))
		{
			return;
		}

		if(_resourcesManager == null)
		{
			return;
		}

		// This prewarm step and the HUD request run on each update that gets past the checks
		// above.
		_uiPrewarmContainer.InstantPrewarm();

		_blockedCount++;
		GameSession.Match3ContextKeeper.Current.CreateMatch3HUD(
			(Match3MainUI ui) =>
			{
				_blockedCount--;
			}
		);
		// Example: on counted updates 1 to 5 this returns. On the 6th, the switch happens if no
		// callbacks are pending, or else on the first later update where none are.
		_framesPassed++;
		if(_framesPassed <= FramesToPrewarm)
		{
			return;
		}

		if(_blockedCount > 0)
		{
			return;
		}

		NextState();
	}

	void NextState()
	{
		Match3State state = new Match3State(GameSession, _match3Context, _resourcesManager, _uiPrewarmContainer, _startBoosters);

		this.GameSession.FSM.SetState(state);

		return;
	}

	public override void OnExit()
	{
		// The container object and its scene are removed only if the container exists.
		if(WindowsContainer.instance != (null))
		{
			UnityEngine.GameObject.Destroy(WindowsContainer.instance.gameObject);
			Weldavo.Core.ScenesProxy.UnloadScene(_match3Context.GetMatch3PrewarmWindowsContainerScene());
		}
		
		_window.Destroy();
	}

	protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
	{
	}
}
