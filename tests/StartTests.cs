using System.Collections.Generic;
using System.Reflection;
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

    [Fact]
    public void GameHolderOutlivesTheTownScenesSingleLoadAndGoesOnDrivingTheFSM()
    {
        // offline: the loaders go on with the shipped copies
        Application.internetReachability = NetworkReachability.NotReachable;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += TownTests.TownSceneLoaded;
        try
        {
            var holder = new GameObject("GameHolder").AddComponent<GameHolder>();
            EngineLoop.Frame();
            // the holder drives a session that goes through the loading states (the start's waits for the engine's scenes)
            var session = new GameSession(holder.Config, new Loading.LoadingParameters());
            session.InitializeBGS();
            typeof(GameHolder).GetField("_session", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(holder, session);
            session.FSM.SetState(new DataLoadingState(session, Welrafen.MCMU.GD.Language.EN));
            for (var i = 0; i < 600 && !(session.FSM.State is TownSupreme); i++) EngineLoop.Frame();

            var paused = new List<string>();
            UIEventManager.OnEventAction += e => paused.Add((e as ApplicationEvent)?.Type);
            EngineLoop.ApplicationPause(true);

            Assert.Equal("TownScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.IsType<TownSupreme>(session.FSM.State);
            Assert.Same(holder, Object.FindObjectOfType<GameHolder>());
            Assert.Contains("ApplicationEvent.Pause", paused);
        }
        finally
        {
            EngineLoop.ApplicationPause(false); // the sound controller is one for all sessions: it plays again
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= TownTests.TownSceneLoaded;
            UIEventManager.Dispose();
            // the town's world loader waits for the world scene, which no one builds here
            typeof(Town.WorldView).GetField("event_OnLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
