using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Configs;
using EventHandlers;
using Events.UIEvents.Town;
using TMPro;
using Town;
using Town.Buildings;
using Town.Buildings.View;
using Town.Buildings.View.Sphere;
using Town.Management;
using UI;
using UI.Common.Buttons.LevelButton;
using UI.Components.Module;
using UI.Components.TweenIn;
using UI.ExitLevelUI.SelectLevelUI;
using UI.SafeArea;
using UI.SelectLevelUI;
using UI.TownMainUI;
using UI.Widgets.Lives;
using UI.Widgets.Premium;
using UI.Widgets.Ruby;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.Managers.Messages;
using Xunit;

public class TownTests : SessionTest, System.IDisposable
{
    // The world scene as the engine loads it: the WorldView root and, per building, its house and its sphere.
    private static void BuildWorldScene(Scene scene, LoadSceneMode mode)
    {
        var world = new GameObject(scene.name).AddComponent<WorldView>();
        for (var i = 0; i < 3; i++)
        {
            var building = new GameObject("building" + i).AddComponent<BuildingView>();
            building.transform.SetParent(world.transform);
            building.Building = Child(building.gameObject, "house");
            var sphere = Child(building.gameObject, "sphere").AddComponent<BuildingSphereComponent>();
            sphere.SphereAnimator = sphere.gameObject.AddComponent<SphereAnimator>();
            sphere.SphereDestroy = Child(sphere.gameObject, "destroy");
            sphere.NextGlow = Child(sphere.gameObject, "nextGlow");
            sphere.SphereGlow = Child(sphere.gameObject, "glow");
            sphere.SphereNormal = Child(sphere.gameObject, "normal");
            sphere.SphereTray = Child(sphere.gameObject, "tray");
            building.Sphere = sphere;
            world.BuildingViews.List.Add(building);
        }
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

    // The town scene's windows container with the HUD as its prefab holds it (widgets, play button, panels' animator).
    // the town's scene as the engine loads it: it holds its windows, the HUD among them
    internal static void TownSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "TownScene") TownScene();
    }

    internal static void TownScene()
    {
        var hud = new GameObject("TownMainUI");
        hud.AddComponent<GuiGraphicRaycaster>();
        var ui = hud.AddComponent<TownMainUI>();
        ui.SafeAreaModule = Child<SafeAreaModule>(hud, "safe");
        ui.ModuleInjector = Child<UIModuleInjector>(hud, "modules");
        ui.RubyWidget = Child<RubyWidgetUI>(hud, "ruby");
        ui.RubyWidget.Count = Child<TextMeshProUGUI>(hud, "rubies");
        ui.LifeWidget = Child<LifeWidgetUI>(hud, "lives");
        ui.LifeWidget.Count = Child<TextMeshProUGUI>(hud, "count");
        ui.LifeWidget.TimerLocalizer = Child<TextMeshProUGUI>(hud, "timer").gameObject.AddComponent<LocalizedTextModule>();
        ui.LifeWidget.TimerLocalizer.Reset();
        ui.LifeWidget.TimerLocalizer.OnValidate();
        ui.PremiumWidget = Child<PremiumWidgetUI>(hud, "premium");
        ui.PlayButtonInactive = Child(hud, "inactive");
        var play = new GameObject("play");
        play.AddComponent<Button>();
        play.AddComponent<TextMeshProUGUI>();
        play.AddComponent<TextMeshProAdapter>();
        var component = play.AddComponent<PlayButtonComponent>();
        component.OnValidate();
        component.Cryptex = Child(play, "cryptex");
        ui.PlayButton = Child<PlayButtonComponentProxy>(hud, "playButton");
        var animator = Child<UIPanelsAnimator>(hud, "panels");
        animator.Panels.Add(new UIPanelsAnimator.Panel { Root = Child<RectTransform>(hud, "top"), HiddenY = 200 });
        void Set(object target, string field, object value)
        {
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null) type = type.BaseType;
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
        Set(ui.PlayButton, "_prefab", play);
        Set(ui.LifeWidget, "_liveInfinity", Child(hud, "infinity"));
        Set(ui.LifeWidget, "_livesAmount", Child(hud, "amount"));
        Set(ui, "_panelsAnimator", animator);
        Set(ui.PremiumWidget, "_activeState", Child(hud, "premiumOn"));
        Set(ui.PremiumWidget, "_disabledState", Child(hud, "premiumOff"));
        new GameObject("windows").AddComponent<WindowsContainer>().Prefabs.Add(ui);
    }

    // A player at the given level entering the town (whose chain asks the wheel's first level) after the given entries.
    private static GameSession EnterTown(int level, params SelfOrderableEventChain.Entries.ChainEntryBase[] after)
    {
        var session = NewSession("{ FortuneWheelSettings: [ { Id: 'MinLvl', Value: '3' } ], HouseChestRewardTemplates: [ { WorldNum: 1, BuildingNum: 1, Rewards: '' } ],"
            + " StartBoostersTemplates: [" + string.Join(",", new[] { ("BombAndCross", 5), ("Rainbow", 8), ("RainbowAndBlast", 12) }.Select(b =>
            $"{{ Id: '{b.Item1}', BoosterId: '{b.Item1}', ItemId: 'trickHummer', RequiresLevel: {b.Item2}, ShopOffer: 'hammers', Description: 'd' }}")) + "] }");
        session.InitManifestManager();
        session.Config = Resources.Load<ClientConfig>("ClientConfig");
        session.InitializeMessagesManager();
        session.InitSoundController();
        session.PlayerProgress.SetCurrentLevel(level);
        TownScene();
        foreach (var entry in after) session.EventChainManager.EventsChain.Add(entry);
        SceneManager.sceneLoaded += BuildWorldScene;
        try { session.FSM.SetState(new TownSupreme(session)); }
        finally { SceneManager.sceneLoaded -= BuildWorldScene; }
        return session;
    }

    // a town that another test entered (the start's) still waits for its world; this test's world is not for it
    public TownTests() => typeof(WorldView).GetField("event_OnLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    public new void Dispose()
    {
        TownViewSystem.Clear();
        base.Dispose();
    }

    [Fact]
    public void EnteringTheTownShowsTheBuildingsOfThePlayersLevelAndOpeningTheEarnedOneMakesItStandAndCallsBack()
    {
        // the shipped world has one building; here three of ten levels each, as the scene above holds
        var shipped = WorldsMapping.I.Worlds[0];
        var buildingsCount = shipped.BuildingsCount;
        shipped.BuildingsCount = 3;
        SceneManager.sceneLoaded += BuildWorldScene;
        try
        {
            // the town's chain asks the wheel's first level
            var session = NewSession("{ FortuneWheelSettings: [ { Id: 'MinLvl', Value: '3' } ] }");
            session.InitManifestManager();
            session.Config = Resources.Load<ClientConfig>("ClientConfig");
            session.PlayerProgress.SetCurrentLevel(15);
            var town = new TownSupreme(session);

            // on entering the town: the chain's world loader loads the scene, whose WorldView hands itself over
            EventChainAggregator.FromTown(session.EventChainManager.EventsChain, session, town);
            session.EventChainManager.ExecuteChain();
            EngineLoop.Frame();

            var views = town.TownViewSystem.GetCurrent().BuildingViews.List;
            BuildingState[] States() => views.Select(v => v.State).ToArray();
            Assert.Equal(new[] { BuildingState.Opened, BuildingState.Open, BuildingState.Closed }, States());
            Assert.Equal(new[] { true, false, false }, views.Select(v => v.Building.activeSelf));
            Assert.False(session.EventChainManager.Any());

            // the building just earned (before the one being built) shows its sphere, which breaks; then it stands
            string opened = "none";
            var handler = new OpenBuildingHandler(town.TownViewSystem);
            handler.Handle(session, new OpenBuildingEvent(id => opened = id));
            Assert.Equal("none", opened);
            Assert.False(views[0].Building.activeSelf);

            views[0].Sphere.SphereAnimator.OnAnimationComplete();
            Assert.Equal("building0", opened);
            Assert.Equal(new[] { BuildingState.Opened, BuildingState.Open, BuildingState.Closed }, States());
            Assert.True(views[0].Building.activeSelf);

            // a previous world shown as it was before its last building: that one opens
            new LastClosed().Set(town.TownViewSystem);
            handler.Handle(session, new OpenBuildingEvent(id => opened = id));
            views[2].Sphere.SphereAnimator.OnAnimationComplete();
            Assert.Equal("building2", opened);

            // with every building built there is no callback: the entry is instant, and a callback would resume the one after it
            handler.Handle(session, new OpenBuildingEvent(id => opened = null));
            Assert.Equal("building2", opened);
        }
        finally
        {
            SceneManager.sceneLoaded -= BuildWorldScene;
            TownViewSystem.Clear();
            shipped.BuildingsCount = buildingsCount;
        }
    }

    [Fact]
    public void TheCameraMovesAcrossByTheHorizontalStateAndUpByTheVerticalOne()
    {
        var state = new CameraStateLerper(new CameraStateData(Vector2.zero, new CameraRotation(0, 0)),
            new CameraStateData(new Vector2(10, 10), new CameraRotation(10, 10)), 0, 1).Lerp();

        Assert.Equal((0f, 10f, 0f, 10f), (state.Position.x, state.Position.y, state.Rotation.Horizontal, state.Rotation.Vertical));
    }

    [Fact]
    public void ALevelIsInTheWorldOfItsRangeAndPastTheLastWorldTheWorldsRepeatFromTheLoopStart()
    {
        var mapping = WorldsMapping.I;
        var (shipped, loopStart) = (mapping.Worlds, mapping.LoopStartWorld);
        // three worlds of 10, 20 and 10 levels; after the last, the second and the third come round again
        mapping.Worlds = new List<WorldsMapping.World>
        {
            new WorldsMapping.World { Index = 0, SceneName = "w0", BuildingsCount = 1 },
            new WorldsMapping.World { Index = 1, SceneName = "w1", BuildingsCount = 2 },
            new WorldsMapping.World { Index = 2, SceneName = "w2", BuildingsCount = 1 },
        };
        mapping.LoopStartWorld = 1;
        try
        {
            var progress = NewSession().PlayerProgress;
            string World() => mapping.GetWorld(progress.Match3ProgressState).SceneName;
            string Previous() => mapping.GetPreviousWorld(progress.Match3ProgressState).SceneName;

            // a new player winning on from the last world's last level: the worlds come round from the loop start,
            // each after the one before it
            progress.SetCurrentLevel(39);
            var worlds = new List<string>();
            foreach (var level in new[] { 40, 59, 60, 70 })
            {
                while (progress.Match3ProgressState.currentLevelIndex < level) progress.CompleteCurrentLevel();
                worlds.Add(Previous() + ">" + World());
            }
            Assert.Equal(new[] { "w2>w1", "w2>w1", "w1>w2", "w2>w1" }, worlds);

            // a level set at once (a synced or migrated progress) is in the same worlds
            Assert.Equal(new[] { "w0", "w1", "w2", "w1", "w1", "w2", "w1" },
                new[] { 9, 10, 39, 40, 59, 60, 70 }.Select(level => { progress.SetCurrentLevel(level); return World(); }));
        }
        finally
        {
            (mapping.Worlds, mapping.LoopStartWorld) = (shipped, loopStart);
        }
    }

    [Fact]
    public void InTheTownTheSagasLifeMessagesAreInTheMailAndLivesAreSentAndAskedWithTheSagasTypes()
    {
        var session = EnterTown(0);

        // as the debug panel adds them
        session.MessageManager.Add("player", "friend", MessageType.LIVE_RECEIVED_MESSAGE);
        session.MessageManager.Add("friend", "friend", MessageType.LIVE_REQUEST_MESSAGE);
        session.MessageManager.Add("friend", "friend", MessageType.EXPEDITION_LIVE_REQUEST_MESSAGE);

        Assert.Equal(2, session.MessageManager.GetInbox().Count);
        Assert.Equal(MessageType.LIVE_RECEIVED_MESSAGE, session.MessageManager.GetSendLivesMessageType());
        Assert.Equal(MessageType.LIVE_REQUEST_MESSAGE, session.MessageManager.GetAskLivesMessageType());
    }

    [Fact]
    public void EnteringTheTownShowsTheHudWithThePlayersLevelAndABuildingOpeningHidesItUntilItStands()
    {
        // a player who has just won level 10 and earned the first of three buildings
        var shipped = WorldsMapping.I.Worlds[0];
        var buildingsCount = shipped.BuildingsCount;
        shipped.BuildingsCount = 3;
        try
        {
            var session = EnterTown(10, new SelfOrderableEventChain.Entries.OpenBuildingCurrentWorld());
            var hud = UiManager.GetUI<TownMainUI>();
            var panel = hud.GetComponentInChildren<UIPanelsAnimator>().Panels[0].Root;
            Assert.True(hud.IsVisible());
            Assert.Equal("11", hud.PlayButton.text);

            // the building opens: the HUD's panels slide out, and back in when it stands
            EngineLoop.RunFor(1f);
            Assert.Equal(200, panel.anchoredPosition.y);
            Assert.True(session.EventChainManager.Any());
            ((TownSupreme)session.FSM.State).TownViewSystem.GetCurrent().BuildingViews.List[0].Sphere.SphereAnimator.OnAnimationComplete();
            EngineLoop.RunFor(1f);
            Assert.Equal(0, panel.anchoredPosition.y);
        }
        finally
        {
            shipped.BuildingsCount = buildingsCount;
        }
    }

    [Fact]
    public void TheSelectLevelWindowShowsTheLevelsOfTheBuildingThatHoldsThePlayersLevelWithItsButtonActive()
    {
        // the player on level 20, the last of the second of three buildings
        var shipped = WorldsMapping.I.Worlds[0];
        var buildingsCount = shipped.BuildingsCount;
        shipped.BuildingsCount = 3;
        try
        {
            var session = EnterTown(19);
            session.SetMatch3Levels(new Match3LevelsProvider(Enumerable.Range(0, 30).Select(i => new Match3LevelData(new Match3Level { index = i })).ToList()));
            // the window as its prefab holds it: ten buttons of one level button prefab, the progress between them
            var window = new GameObject("SelectLevelUI").AddComponent<SelectLevelUI>();
            window.gameObject.AddComponent<GuiGraphicRaycaster>();
            window.HeaderLocalizer = UITests.Localized(window);
            var button = new GameObject("level");
            button.AddComponent<Button>();
            var level = button.AddComponent<LevelButtonComponent>();
            level._animator = button.AddComponent<Animator>();
            foreach (var state in new[] { "_active", "_passed", "_text" }) UITests.Set(level, state, Child(button, state));
            UITests.Set(level, "_numerics", new List<TextMeshProUGUI> { Child<TextMeshProUGUI>(button, "number") });
            for (var i = 0; i < 10; i++)
            {
                window.LevelButtons.Add(Child<LevelButtonComponentProxy>(window.gameObject, "button"));
                UITests.Set(window.LevelButtons[i], "_prefab", button);
                window.ProgressImages.Add(Child<Image>(window.gameObject, "progress"));
            }
            ButtonComponentProxy Proxy(string name)
            {
                var prefab = new GameObject(name);
                prefab.AddComponent<Button>();
                prefab.AddComponent<Animator>();
                prefab.AddComponent<ButtonComponent>().OnValidate();
                var proxy = Child<ButtonComponentProxy>(window.gameObject, name);
                UITests.Set(proxy, "_prefab", prefab);
                return proxy;
            }
            window.PlayButton = Proxy("play");
            window.btnCloseProxy = Proxy("close");
            window.chestAnim = Child<Animation>(window.gameObject, "chest");
            window.chestRewardTint = Child<CanvasRendererTint>(window.gameObject, "tint");
            UITests.Set(window, "chestTooltip", Child<SelectLevelUIChestTooltip>(window.gameObject, "tooltip"));
            WindowsContainer.instance.Prefabs.Add(window);

            UiManager.GetUI<TownMainUI>().OnPlayClick();
            EngineLoop.RunFor(1f);
            var buttons = UiManager.GetUI<SelectLevelUI>().LevelButtons.Select(b => b.Component.transform).ToList();
            Assert.Equal(Enumerable.Range(11, 10).Select(n => n.ToString()), buttons.Select(b => b.GetComponentInChildren<TextMeshProUGUI>(true).text));
            Assert.Equal(new[] { 9 }, Enumerable.Range(0, 10).Where(i => buttons[i].Find("_active").gameObject.activeSelf));
        }
        finally
        {
            shipped.BuildingsCount = buildingsCount;
        }
    }
}
