/*
 * Cheat state that opens Match3 levels one after another. Each instance takes the first level off
 * a shared list, builds a level-editor context and core for it, and runs the core for a quarter
 * second. It then reloads the Match3 scene with a new instance that holds the same shrinking list.
 * When the list is empty, it hands the last context to the Match3 prewarm state instead.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Match3;
using UI;
using UI.LevelLoadingUI;
using UnityEngine;
using Utils;

public class CheatAutoOpenAllM3LevelsState : GameStateBase
{
    private M3Core core;
    private Match3CheatUi cheatUi;
    /// <summary>
    /// The same list object is passed to each following instance, so removals carry over. It must
    /// hold at least one level when OnEnter runs, or indexing element 0 throws.
    /// </summary>
    private readonly List<Match3LevelData> _allLevels;
    private float _timeEnter;
    private Match3ContextBase _match3Context;

    public CheatAutoOpenAllM3LevelsState(
      GameSession gameSession,
      List<Match3LevelData> allLevels = null)
      : base(gameSession)
    {
      // With no list given, the whole level list from the provider is used.
      if (allLevels == null)
        allLevels = GameSession.Match3LevelsProvider.GetAllLevels();
      _allLevels = allLevels;
    }

    public override void OnEnter()
    {
      _timeEnter = Time.time;
      Match3LevelData allLevel = _allLevels[0];
      _allLevels.RemoveAt(0);
      Match3LevelStructure level = GameSession.Match3LevelsProvider.GetLevel(allLevel.Id) as Match3LevelStructure;
      _match3Context = GameSession.Match3ContextKeeper.CreateContext(level, Match3ContextType.LevelEditor);
      // The seed is the hash of the current tick count, so each opened level gets a different
      // seed.
      core = new M3Core(GameSession, _match3Context, (uint)DateTime.Now.Ticks.GetHashCode(), null, M3Core.PrewarmWindows(_match3Context), new StartBoostersInfo(), false, false);
      cheatUi = UiManager.GetOrCreateUi<Match3CheatUi>(GameSession);
      cheatUi.Initialize();
    }

    public override void OnUpdate()
    {
        core.Update();
        // The core keeps updating every frame until 0.25 seconds after entry have passed, and only
        // then is a transition requested.
        if (Time.time > _timeEnter + 0.25f)
        {
            if (_allLevels.Count > 0)
            {
                GameSession.FSM.SetState(new LevelLoaderState(GameSession, new CheatAutoOpenAllM3LevelsState(GameSession, _allLevels), "Match3Scene", true, true));
            }
            else
            {
                GameSession.FSM.SetState(new LevelLoaderState(GameSession, new Match3PrewarmState(UIPath.FromType<LevelLoadingUI>(), GameSession, _match3Context, new StartBoostersInfo()), "Match3Scene", false, true));
            }
        }
    }

    public override void OnExit()
    {
      core.Dispose();
      core = null;
      cheatUi.Destroy();
    }

    protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
    {
      BaseOnUiEvent(e);
    }

    public override void OnGui()
    {
      core.OnGui();
    }
}
