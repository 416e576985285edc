/*
 * Minimal state for the level editor. On enter it gives the game session to the scene's LDMain;
 * otherwise it does nothing and ignores UI events.
 */
using System;
using Events.UIEvents;
using Match3;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelEditorState : GameStateBase
{
    public LevelEditorState(GameSession gs) : base(gs)
    {
    }

    public override void OnEnter()
    {
        UnityEngine.Object.FindObjectOfType<LDMain>().SetGameSession(GameSession);
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
    }

    protected override void OnUiEvent(UIEventBase e)
    {
    }
}
