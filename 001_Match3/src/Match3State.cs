/*
 * Runs a match-3 level. OnEnter sends first-level analytics, runs StartMatch3Command, applies the
 * cheat setting, and builds and starts M3Core with a seed. It then installs keyboard handlers that
 * reach into the new core, and starts the music. OnUpdate drives the core and the input handlers,
 * while FixedUpdate and OnGui go to the core. UI events are first given to base handling, then
 * matched against a switch that ends the game through the core or opens popups through the match-3
 * context, and finally passed to the event handler container. OnExit tears down the core, cheat
 * UI, bot and music, and disposes the static Match3Resources that Match3PrewarmState created.
 */
using System.Collections.Generic;
using UnityEngine;
using Events.UIEvents;
using Events.UIEvents.Match3;
using UI;
using UI.Common.RewardModule;
using UI.DescriptionUI;
using UI.ExpeditionPopups;
using Welrafen.MCMU.GD;
using Welrafen.Analytics;
using Analytics.Events;
using UI.TownCheatUI;

public class Match3State : GameStateBase
{
	/// <summary>
	/// Set in OnEnter and set to null in OnExit. OnUpdate, OnFixedUpdate, OnGui and the UI event
	/// cases all use it without a null check.
	/// </summary>
	Match3.M3Core core;
	Match3CheatUi cheatUi;

	readonly Match3.Match3ContextBase _match3Context;
	readonly Match3.ResourceManager_test _resourcesManager;
	readonly UIPrewarmContainer _uiPrewarmContainer;

	readonly StartBoostersInfo _startBoosters;

	EventHandlers.EventHandlersContainer _eventHandlersContainer;
	InputHandlers.InputHandlerContainer _inputHandlerContainer;

	public Match3State(GameSession gameSession, Match3.Match3ContextBase match3Context, Match3.ResourceManager_test resourcesManager, UIPrewarmContainer uiPrewarmContainer, StartBoostersInfo startBoosers)
	: base(gameSession)
	{
		_match3Context = match3Context;
		_resourcesManager = resourcesManager;
		_uiPrewarmContainer = uiPrewarmContainer;
		_startBoosters = startBoosers;
		
		UnityEngine.Debug.Log("Match3State: " + _match3Context.LevelStructure.GetLevelInd());
		
		// Built once here. It receives every UI event after the switch in OnUiEvent.
		_eventHandlersContainer = new EventHandlers.EventHandlersContainer(
			new List<EventHandlers.IEventHandler>()
			{
				new EventHandlers.OpenVictoryWindowHandler(),
				new EventHandlers.AirBalloon.OpenAirBalloonWarningUIHandler(),

				new FBUserIdChangedHandler
					(
						(GameSession session) => //OnLogoutCallback
						{
							// A change of user loads TownScene and then TownSupreme, with the
							// loading UI kept (false) and unused assets freed (true).
							session.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession), "TownScene", false, true));
						},
							true //invokeLogoutAction
					)
			}
		);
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
		// Sent only in a first session, in Saga mode, on level index 0.
		if (GameSession.firstSession && _match3Context.Type == Match3.Match3ContextType.Saga && _match3Context.LevelStructure.GetLevelInd() == 0 )
		{
			AnalyticsEventManager.LogEvent
			(
				new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.FirstLevelStarted, null)
			);
			GameSession.BGSEventDispatcher.DispatchEvent(
				new Analytics.Events.ApplicationLoadingEvent("first_level_started", "")
			);
		}

	    // Free extra lives are ignored when lives are infinite. For example, infinite lives
	    // together with extra lives gives hasFreeExtraLives false and infiniteLives true.
	    bool hasFreeExtraLives = !_match3Context.GetLivesState().LivesState.IsInfiniteLives() && _match3Context.GetLivesState().LivesState.HasExtraLives();
        bool infiniteLives = _match3Context.GetLivesState().LivesState.IsInfiniteLives();

      // The start command runs before the core is built.
      this.GameSession.CommandProcessor.Execute(new StartMatch3Command(GameSession, _startBoosters.selectedBoosters, _match3Context));

		ToggleCheats(this.GameSession.isCheatsEnabled);

		// A level seed of 0 means a time-based seed. The cast applies to Ticks before the modulo,
		// because a cast binds tighter than %.
		uint seed = _match3Context.LevelStructure.GetRandomSeed();
		if (seed == 0)
		{
			seed = (uint)System.DateTime.Now.Ticks % uint.MaxValue;
		}

		core = new Match3.M3Core(GameSession, _match3Context, seed, _resourcesManager, _uiPrewarmContainer, _startBoosters, hasFreeExtraLives, infiniteLives);
		core.StartGame();

		// Built after StartGame because two handlers read the core's main UI settings panel and
		// its TutorialManager. Escape is given to three of the handlers.
		_inputHandlerContainer = new InputHandlers.InputHandlerContainer(
			new List<InputHandlers.InputHandler>()
			{
				new InputHandlers.ToggleCheatsHandler(this.GameSession),
				new InputHandlers.CloseUIHandler(KeyCode.Escape),
				new InputHandlers.CloseMatch3SettingsHandler(core._mainUi._settingsPanel, KeyCode.Escape),
				new InputHandlers.ActiveTutorialBreaker(core.TutorialManager),
				new InputHandlers.ExitMatch3Handler(this.GameSession, KeyCode.Escape)
			}
		);

		PlayMusic();

      if (_match3Context.CanSuggestBoosters)
      {
         GameSession.PlayerProgress.StartBoosterSuggest.OnLevelStart(GameSession.PlayerProgress);
      }
   }

	public override void OnUpdate()
	{
		core.Update();

		_inputHandlerContainer.Handle();
	}

	public override void OnFixedUpdate()
	{
		core.FixedUpdate();
	}

	public override void OnExit()
    {
		// The tutorial is completed before the core is disposed. The core is then set to null.
		core.TutorialManager.Complete();
		core.Dispose();
		core = null;

		if (cheatUi != null)
		{
			cheatUi.Destroy();
		}

		Match3.Bot.DestroyBot();
		this.GameSession.SoundController.StopMusic(AudioClipName.match3back, true);

		// Clearing the static field means the next prewarm has to create fresh resources.
		Match3.M3Core.Match3Resources.Dispose();
		Match3.M3Core.Match3Resources = null;
    }

	protected override void OnUiEvent(UIEventBase e)
	{
		// Base handling runs first. The container at the end gets every event, including the ones
		// handled in the switch.
		BaseOnUiEvent(e);

		switch (e)
		{
			case CancelBuyExtraMovesEvent buy:
				// Cancelling the extra-moves purchase and confirming exit both end the game as a
				// loss, passing false and true respectively.
				core.GameFinishedPlayerLose(false);
				break;

			case ExitLevelConfirmed exit:
				core.GameFinishedPlayerLose(true);
				break;

            case WinUIClosedEvent close:
                  FinishMatch3(true);
                  break;

			case OpenExitWindowEvent open:
				TutorialUI ui = UiManager.GetUI<TutorialUI>(false);
				RewardUI reward = UiManager.GetUI<RewardUI>(false);
				// The exit popup is not opened while the tutorial is visible or a reward window is
				// visible.
				if ((ui != null && ui.State == UiBase.UIBaseState.Visible) ||
					(reward != null && reward.IsVisible()))
				{
					break;
				}
				
				_match3Context.OpenExitLevelPopup();

            break;

			case OpenRestartWindowEvent openRestart:
				_match3Context.OpenRestartLevelPopup();

				break;

			case UnavailableRainbowBlastClickedEvent unavailableRainbowBlastClickedEvent:
				// With a model, the alert is fetched through the model's UIHelper callback.
				// Without one, a DescriptionUI shows the same text key.
				if(unavailableRainbowBlastClickedEvent.Model != null)
				{
					unavailableRainbowBlastClickedEvent.Model.UIHelper.GetAlertUI((alertUI) => { alertUI.Initialize(unavailableRainbowBlastClickedEvent.Model, "alert.rainbow.blast.help", null); alertUI.ShowWindow(); });
				}else
				{
					var descriptionUI = UiManager.GetOrCreateUi<DescriptionUI>(GameSession);
					descriptionUI.Initialize("alert.rainbow.blast.help");
					descriptionUI.ShowWindow();
				}

				break;

			case UnavailableTricksClickedEvent unavailableTricksClickedEvent:
				TrickTemplate template = unavailableTricksClickedEvent.TrickTemplate;
				_match3Context.OpenBuyBoosterPopup(template, null);

				break;

			default:
				break;
		}

		_eventHandlersContainer.Handle(GameSession, e);
	}

	private void FinishMatch3(bool isWin)
	{
	    // AddToChain is skipped in the level editor load type, but ExitMatch3 always runs.
	    if(Utils.Constants.Instance.GameLoadType != Utils.GameLoadType.LEVEL_EDITOR)
	    {
	        core.AddToChain(isWin);
	    }

		GameSession.Match3ContextKeeper.Current.ExitMatch3();
	}

	public override void OnGui()
	{
		core.OnGui();
	}

	public override void PlayMusic()
	{
		this.GameSession.SoundController.PlayMusic(AudioClipName.match3back, true, true, false);
	}


	public override void ToggleCheats(bool isEnabled)
	{
		// The cheat UI is looked up before the branch so that the disable path has an instance to
		// hide.
		TownCheatUI cheats = UiManager.GetOrCreateUi<TownCheatUI>(this.GameSession);
		if (isEnabled)
		{
			cheatUi = UiManager.GetOrCreateUi<Match3CheatUi>(this.GameSession);
			cheatUi.Initialize();
			cheatUi.Show();

			cheats = UiManager.GetOrCreateUi<TownCheatUI>(this.GameSession);
			cheats.Initialize();
			cheats.Show();

		}
		else
		{
			// cheatUi stays null until cheats have been enabled once, so this check guards the
			// first disable.
			if (cheatUi != null)
			{
				cheatUi.Hide();
			}

			if (cheats != null)
			{
				cheats.Hide();
			}
		}
	}

	public override StartBoosterTemplate GetStartBoosterTemplate(StartBoosterType boosterType)
	{
		return _match3Context.GetStartBoosterTemplate(boosterType);
	}

	/// <summary>
	/// Returns the context's lives state, which OnEnter also reads for the two lives flags.
	/// </summary>
	public override StateAdapter GetState()
    {
        return _match3Context.GetLivesState();
    }
}
