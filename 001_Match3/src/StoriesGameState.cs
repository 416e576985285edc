using UnityEngine;
using Events.UIEvents;
using Events.UIEvents.Town;
using InputHandlers;
using LoadableContent.Story;
using Match3;
using UI.Stories.LoadingUI;
using UI.StoriesTownTutorialUI;
using Utils;

// The stories scene: the HUD shows the story's map at the player's level and the progress; the level button
// opens the story level's start window; the scene tutorial comes first while it is not completed.
public class StoriesGameState : GameStateBase
{
	private readonly StoryModel _model;
	InputHandlerContainer _inputHandlerContainer;

	public StoriesGameState(GameSession gs, StoryModel model)
	: base(gs)
	{
		_model = model;

		_inputHandlerContainer = new InputHandlerContainer(new System.Collections.Generic.List<InputHandler>()
		{
			new ToggleCheatsHandler(this.GameSession),
			new CloseUIHandler(KeyCode.Escape)
		});
	}

	public override string GameMode
	{
		get
		{
			return _model.Type;
		}
	}

	public override string ContentID
	{
		get
		{
			return _model.ID;
		}
	}

	protected override void OnUiEvent(UIEventBase e)
	{
		BaseOnUiEvent(e);
	}

	public override void OnEnter()
	{
		var config = _model.GetConfig();
		int level = _model.StoryData.levelsComplete + 1;
		string uiPath = $"Stories/{_model.TemplateID}/Prefabs/UI/";

		var hud = UiManager.GetOrCreateUi<StoriesHUDUI>(this.GameSession, UIPath.FromReplacedPath<StoriesHUDUI>(uiPath));
		hud.Initialize();
		hud.SetProgress(_model.StoryData.levelsComplete, config.LastLevel());
		hud.MapController.Clear();
		// the map of the level to play (the config counts levels from 0 there), its buttons from the map's first level
		var map = config.GetMap(_model.StoryData.levelsComplete);
		var view = hud.MapController.Current = hud.MapController.Create(map);
		if (view != null)
		{
			view.StoryConfig = config;
			view.Config = map;
			view.SetRewardsTooltips(map.Rewards);
			view.SetFromLevel(config.GetFirstMapLevel(_model.StoryData.levelsComplete), level, OnLevelClick);
			view.SetItems(level);
			view.SetGifts(level);
		}
		hud.Show();

		if (_model.IsSceneTutorial())
			UiManager.GetOrCreateUi<StoriesSceneTutorialUI>(this.GameSession, UIPath.FromReplacedPath<StoriesSceneTutorialUI>(uiPath))
				.Initialize(_model).Show();
	}

	private void OnLevelClick()
	{
		UIEventManager.OnEvent(new LevelButtonClicked());
		UIEventManager.OnEvent(new OpenSelectLevelEvent(true, Match3ContextType.Story));
	}

	public override void OnUpdate()
	{
		_inputHandlerContainer.Handle();
	}

	public override void OnExit()
	{
		UiManager.Destroy<StoriesHUDUI>();
	}
}
