using System.Collections.Generic;
using Events.UIEvents;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void GameHolderStartsTheSessionInItsInitialState()
    {
        var entered = new List<string>();
        System.Action<UIEventBase> track = e =>
        {
            if (e is OnGameStateEnter enter) entered.Add(enter.GameState.GetType().Name);
        };
        UIEventManager.OnEventAction += track;
        try
        {
            new GameObject("GameHolder").AddComponent<GameHolder>();
            EngineLoop.Frame();
        }
        finally
        {
            UIEventManager.OnEventAction -= track;
        }

        Assert.Equal(new[] { "InitialState" }, entered);
    }
}
