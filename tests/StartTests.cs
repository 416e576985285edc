using System.Collections.Generic;
using Events.UIEvents;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void GameHolderStartsTheSessionInItsInitialStateAndTellsAtAFramesEndThatAWindowOpened()
    {
        var entered = new List<string>();
        var visibleWindows = new List<int>();
        System.Action<UIEventBase> track = e =>
        {
            if (e is OnGameStateEnter enter) entered.Add(enter.GameState.GetType().Name);
            if (e is UIManagerChanged changed) visibleWindows.Add(changed.VisibleWindowsCount);
        };
        UIEventManager.OnEventAction += track;
        try
        {
            new GameObject("GameHolder").AddComponent<GameHolder>();
            EngineLoop.Frame();
            visibleWindows.Clear();
            new GameObject("window").AddComponent<UI.WindowUIBase>().ShowWindow();
            EngineLoop.Frame();
        }
        finally
        {
            UIEventManager.OnEventAction -= track;
        }

        Assert.Equal(new[] { "InitialState" }, entered);
        Assert.Equal(new[] { 1 }, visibleWindows);
    }
}
