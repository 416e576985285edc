/*
 * Runs a puzzle event scene that must already be loaded. OnEnter finds the scene manager object
 * and initializes it with the session and model, then starts looping music. Each update handles
 * the cheat toggle key and Escape for closing UI. GameMode and ContentID come straight from the
 * model, and OnExit stops the music.
 */
using UnityEngine;
using Events.UIEvents;
using InputHandlers;
using Welrafen.MCMU.GD;

public class PuzzleGameState : GameStateBase
{
	private readonly LoadableContent.Puzzle.Logic.PuzzleModel _model;
	GameEvents.Puzzle.Scene.CNYSceneManager _cnySceneManager;
	GameEvents.Puzzle.UI.CNYHUDUI _hud;
	/// <summary>
	/// One path serves both PlayMusic and OnExit, so the track that is stopped is the one that was
	/// started.
	/// </summary>
	const string MusicFile = "chinese_new_year/china_new_year_music";
	InputHandlerContainer _inputHandlerContainer;

	public PuzzleGameState(GameSession gs, LoadableContent.Puzzle.Logic.PuzzleModel model)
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
		// FindObjectOfType returns the first active instance from the loaded scenes. If none
		// exists, the Initialize call fails.
		_cnySceneManager = Object.FindObjectOfType<GameEvents.Puzzle.Scene.CNYSceneManager>();
		_cnySceneManager.Initialize(this.GameSession, _model);

		PlayMusic();
	}

	public override void OnUpdate()
	{
		_inputHandlerContainer.Handle();
	}

	public override void OnExit()
	{
		this.GameSession.SoundController.StopMusic(MusicFile, true);
	}

	public override void PlayMusic()
	{
		this.GameSession.SoundController.PlayMusic(MusicFile, true, true, false);
	}
}
