using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Match3;
using UnityEngine;
using Xunit;

public class Match3Tests : SessionTest, IDisposable
{
    // A level whose top-left corner holds these rows ("0".."3" colours, "21" two-level chocolate), rest no cell.
    private static Match3Level Level(params string[] rows)
    {
        string Pattern(Func<string, string> cell, string none) => string.Join("\n", Enumerable.Range(0, 9).Select(y =>
            string.Join(",", Enumerable.Range(0, 12).Select(x =>
                y < rows.Length && x < rows[y].Split(',').Length ? cell(rows[y].Split(',')[x]) : none))));
        return new Match3Level { colors = 4, turns = 10, tasks = { new LevelTaskDataJson { color = "5" } },
            fieldPattern = Pattern(c => "1", "0"), colorPattern = Pattern(c => c, "-1") };
    }

    // M3Core's constructor opens the match-3 scene's windows and prefabs, which the stand-in engine has not: this
    // builds the managers a move goes through as the constructor does, in its order, and plays without visuals.
    internal static M3Core Board(params string[] rows) => Board(Level(rows));

    private static M3Core Board(Match3Level level)
    {
        Utils.Constants.Instance.Match3WithVisual = false;
        Utils.Constants.Instance.GameLoadType = Utils.GameLoadType.LEVEL_EDITOR;
        var ls = new Match3LevelStructure(new Match3LevelParameters(level));
        var session = new GameSession(null, new Loading.LoadingParameters());
        var core = (M3Core)RuntimeHelpers.GetUninitializedObject(typeof(M3Core));
        void Set(string name, Func<object> value) => typeof(M3Core).GetField(name,
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).SetValue(core, value());
        Set("instance", () => core);
        Set("Random", () => new HashRandom(1));
        Set("_gameSession", () => session);
        Set("Match3Context", () => session.Match3ContextKeeper.CreateContext(ls, Match3ContextType.LevelEditor));
        Set("ChipGeneratorManager", () => new ChipGeneratorManager(ls));
        Set("OnGridStableManagers", () => new OnGridStableManagers(session, ls));
        Set("TimeBombManager", () => new TimeBombManager());
        Set("Grid", () => new Grid(ls));
        Set("TutorialManager", () => new TutorialManager(ls, session));
        Set("TeleportManager", () => new TeleportManager(core.Grid, ls));
        Set("BornManager", () => new BornManager(core.Grid, ls));
        Set("WallManager", () => new WallManager(core.Grid.Width, core.Grid.Height, ls));
        Set("JamManager", () => new JamManager(core.Grid, ls));
        Set("TileManager", () => new TileManager(ls, core.Grid.Width, core.Grid.Height));
        Set("BlanketManager", () => new BlanketManager(core.Grid, ls));
        LevelInitializeHelper.InitializeChips(core.Grid, ls);
        Set("LowerIngredientManager", () => new LowerIngredientManager(core.Grid, ls));
        Set("IceCreamManager", () => new IceCreamManager());
        Set("ChargingMechanismManager", () => new ChargingMechanismManager(ls));
        Set("StartBoostersManager", () => new StartBoostersManager(session, core, new StartBoostersInfo(), null));
        Set("FrameManager", () => new FrameManager());
        Set("ProcessManager", () => new Match3ProcessManager());
        Set("FallManager", () => new FallManager(ls.IsDiagonalFallAllowed()));
        Set("InputManager", () => new InputManager());
        Set("MatchManager", () => new MatchManager());
        Set("HintManager", () => new HintManager());
        Set("TurnsManager", () => new TurnsManager(session, core.Match3Context));
        Set("LevelTasksProgress", () => new LevelTasksProgressContainer(null, ls));
        Set("TournamentManager", () => new LoadableContent.Tournament.TournamentManager(core.ProcessManager, null));
        Set("GameSounds", () => new GameSounds(null));
        core.FrameManager.OnStartGame();
        return core;
    }

    // the player drags the chip at (x1, y1) onto (x2, y2) (InputStateCommon is the state the input starts in);
    // then the board plays on for two seconds
    internal static void Swap(M3Core core, int x1, int y1, int x2, int y2)
    {
        new InputStateCommon().OnSwap(new IPoint(x1, y1), new IPoint(x2, y2));
        for (int i = 0; i < 100; i++) core.FixedUpdate();
    }

    private static Chip ChipAt(M3Core core, int x, int y) => core.Grid.GetCell(x, y).Chip;

    private static List<Chip> Chips(M3Core core) => Enumerable.Range(0, 12 * 9)
        .Select(i => core.Grid.GetCellSafe(i % 12, i / 12)).Where(c => c != null).Select(c => c.Chip).ToList();

    public new void Dispose()
    {
        typeof(M3Core).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Utils.Constants.Instance.Match3WithVisual = true;
        Utils.Constants.Instance.GameLoadType = Utils.GameLoadType.NORMAL;
        base.Dispose();
    }

    [Fact]
    public void SwappingAChipIntoALineOfThreeRemovesTheLineAndTheChipsAboveFallIntoItsPlace()
    {
        var core = Board("3,2,3,1", "0,1,0,3", "2,0,1,2");
        var line = new[] { ChipAt(core, 0, 1), ChipAt(core, 1, 2), ChipAt(core, 2, 1) };
        var above = ChipAt(core, 1, 0);

        Swap(core, 1, 1, 1, 2);

        Assert.DoesNotContain(Chips(core), line.Contains);
        Assert.DoesNotContain(null, Chips(core));
        Assert.Same(above, ChipAt(core, 1, 1));
        Assert.Equal(9, core.TurnsManager.Turns);
    }

    [Fact]
    public void ASwapMakingNoLineIsSwappedBackAndDiagonalOrDistantSwapsAreRefused()
    {
        var core = Board("3,2,3,1,2", "0,1,0,3,1", "2,3,0,2,1");
        var before = Chips(core);

        Swap(core, 0, 0, 0, 1);
        Swap(core, 1, 1, 2, 2);
        Swap(core, 1, 0, 1, 2);

        Assert.Equal(before, Chips(core));
        Assert.Equal(10, core.TurnsManager.Turns);
    }

    [Fact]
    public void LinesOfFourAndFiveAndCrossingLinesMakeBombBlastAndCrossBonusesAndALineOfThreeNone()
    {
        var cases = new (string[] rows, int x1, int y1, int x2, int y2, BonusType bonus)[]
        {
            (new[] { "3,2,3,1", "0,1,0,3", "2,0,1,2" }, 1, 1, 1, 2, BonusType.NONE),
            (new[] { "0,0,1,0", "1,2,0,3", "2,3,1,1" }, 2, 0, 2, 1, BonusType.BOMB),
            (new[] { "0,0,1,0,0", "1,2,0,3,1", "2,3,1,1,2" }, 2, 0, 2, 1, BonusType.BLAST),
            (new[] { "0,0,1,0", "1,2,0,3", "2,3,0,1" }, 2, 0, 3, 0, BonusType.CROSS),
        };
        foreach (var c in cases)
        {
            var created = new List<BonusType>();
            Action<Match3EventBase> track = e => { if (e is Match3Event_OnChipBonusCreated b) created.Add(b.ChipModel.GetBonusType()); };
            var core = Board(c.rows);
            Match3EventManager.OnEventAction += track;
            try { Swap(core, c.x1, c.y1, c.x2, c.y2); }
            finally { Match3EventManager.OnEventAction -= track; }

            Assert.Equal(c.bonus, created.DefaultIfEmpty(BonusType.NONE).First());
        }
    }

    [Fact]
    public void AMatchHitsTheBlockerBesideItButNotTheOneFurtherAway()
    {
        var core = Board("0,1,0,21,21", "2,0,1,3,2", "1,2,2,0,3");

        Swap(core, 1, 0, 1, 1);

        Assert.Equal(1, ((ChipModelChocolate)ChipAt(core, 3, 0).TopModel).Level);
        Assert.Equal(2, ((ChipModelChocolate)ChipAt(core, 4, 0).TopModel).Level);
    }

    [Fact]
    public void ALightningBonusInAMatchHitsEveryChipOfItsColourOnTheBoard()
    {
        var core = Board("3,2,3,1,0", "0,1,0,3,2", "2,0,1,2,0");
        LogicFactory.CreateBonusLightningInCell(core.Grid.GetCell(0, 1), ChipColor.BLUE);
        var blue = new[] { ChipAt(core, 4, 0), ChipAt(core, 4, 2) };

        Swap(core, 1, 1, 1, 2);

        Assert.DoesNotContain(Chips(core), blue.Contains);
        Assert.DoesNotContain(null, Chips(core));
        Assert.Equal(9, core.TurnsManager.Turns);
    }

    [Fact]
    public void CellsTheLevelLeavesUnsetGetChipsOfItsColoursAtRandomWithNoLineReadyMade()
    {
        var core = Board(Enumerable.Repeat("-1,-1,-1,-1,-1", 5).ToArray());
        ChipColor At(int x, int y) => ((ChipModelColor)ChipAt(core, x, y).TopModel).Color;

        var colours = Enumerable.Range(0, 25).Select(i => At(i % 5, i / 5)).ToList();
        Assert.All(colours, c => Assert.InRange((int)c, 0, 3));
        Assert.True(colours.Distinct().Count() > 1);
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 3; y++)
            {
                Assert.False(At(x, y) == At(x, y + 1) && At(x, y) == At(x, y + 2));
                Assert.False(At(y, x) == At(y + 1, x) && At(y, x) == At(y + 2, x));
            }

        // with blocking holes, a generator spot in the bottom row
        var level = Level(Enumerable.Repeat("-1,-1,-1,-1,-1", 9).ToArray());
        level.blockingHoles = true;
        var last = level.fieldPattern.LastIndexOf('\n') + 1;
        level.fieldPattern = level.fieldPattern.Remove(last, 1).Insert(last, "-1");
        core = Board(level);
        Assert.Null(core.Grid.GetCellSafe(0, 8));
        Assert.DoesNotContain(null, Chips(core));
    }

    [Fact]
    public void TheGoalsLeftCountSumsTheCheapestPiecesOfItsColourStillNeeded()
    {
        var level = Level("0,1,0,2,0", "1,2,1,0,1", "2,0,2,1,0");
        level.tasks[0] = new LevelTaskDataJson { color = "0", amount = 2 };
        var core = Board(level);

        Assert.Equal(2, core.LevelTasksProgress.GetDestroyLeft(0));
    }

    [Fact]
    public void APetardOnALevelToRemoveGumFliesAtTheGum()
    {
        var level = Level("0,1,0,2,0", "1,2,1,0,1", "2,0,2,1,0");
        level.tasks[0] = new LevelTaskDataJson { type = "gumRemoved", amount = 1 };
        level.specialsPattern = string.Join("\n", Enumerable.Range(0, 9).Select(y => string.Join(",", Enumerable.Range(0, 12).Select(x => x == 4 && y == 2 ? "20" : "0"))));
        var core = Board(level);

        var target = core.GetPetardTargetSelector(new IPoint(0, 0), false).GetPetardTarget(new IPoint(0, 0), false);
        Assert.Equal((4, 2), (target.Pos.X, target.Pos.Y));
    }

    [Fact]
    public void AMagicBallMakesChipsOfMoreThanOneKind()
    {
        var core = Board("0,1,0,2,0", "1,2,1,0,1", "2,0,2,1,0");
        var kinds = new HashSet<Type>();
        for (int i = 0; i < 10; i++)
        {
            var cell = core.Grid.GetCell(i % 5, i / 5);
            cell.Chip = null;
            core.ProcessManager.StartLogicProcess(new GenerateRandomChipByMagicBall_LogicProcess(cell.Pos, ChipColor.BLUE));
            kinds.Add(cell.Chip.TopModel.GetType());
        }
        Assert.True(kinds.Count > 1);
    }

    [Fact]
    public void BlockersLoadAtEveryLevelTheBoardCodesName()
    {
        var core = Board("118,47,35,1", "0,0,1,0", "2,3,2,3");

        Assert.Equal(5, ((ChipModelStone)ChipAt(core, 0, 0).TopModel).Level);
        Assert.Equal(3, ((ChipModelLicoriceStatic)ChipAt(core, 1, 0).TopModel).Level);
        Assert.Equal(3, ((ChipModelLicorice)ChipAt(core, 2, 0).TopModel).Level);
    }

    // a saga level whose HUD is the prefab's, shown and not initialized (its panels are the scene's)
    class Saga : Match3ContextBase
    {
        public Saga(GameSession session, Match3LevelStructure level) : base(session, level, Match3ContextType.Saga) { }
        public override void CreateMatch3HUD(Action<Match3MainUI> onCreated) { }
    }

    [Fact]
    public void ConfirmingTheExitLevelPopupLeavesTheLevelForTheTownsLoadingWithTheLifeSpent()
    {
        var session = NewSession();
        session.InitSoundController();
        session.BGSEventDispatcher.InitDataDependantStatManagers();
        Utils.Constants.Instance.Match3WithVisual = false;
        // the match-3 scenes as the engine loads them: the windows container, the resources keeper, the camera
        var windows = new GameObject("windows").AddComponent<UI.WindowsContainer>();
        foreach (var type in new[] { typeof(UI.LevelLoadingUI.LevelLoadingUI), typeof(UI.TownCheatUI.TownCheatUI),
                     typeof(Match3MainUI), typeof(UI.ExitLevelUI.ExitLevelUI) })
        {
            var prefab = new GameObject(type.Name);
            prefab.AddComponent<GuiGraphicRaycaster>();
            windows.Prefabs.Add((UiBase)prefab.AddComponent(type));
        }
        M3Core.Match3Resources = new Match3Resources(session);
        new GameObject("keeper").AddComponent<Match3ResourcesKeeper>();
        new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        UiManager.GetOrCreateUi<Match3MainUI>(session);
        var map = Level("3,2,3,1", "0,1,0,3", "2,0,1,2");
        map.index = 20; // past the tutorials' levels
        var level = new Saga(session, new Match3LevelStructure(new Match3LevelParameters(map)));
        typeof(Match3ContextKeeper).GetProperty("Current").SetValue(session.Match3ContextKeeper, level);
        var resources = (ResourceManager_test)RuntimeHelpers.GetUninitializedObject(typeof(ResourceManager_test));
        foreach (var field in typeof(ResourceManager_test).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            field.SetValue(resources, Activator.CreateInstance(field.FieldType));
        session.FSM.SetState(new Match3State(session, level, resources, new UIPrewarmContainer(), new StartBoostersInfo()));
        Assert.Equal(4, session.PlayerProgress.LivesState.GetCurrentLives());

        Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Match3.OpenExitWindowEvent());
        EngineLoop.RunFor(1f);
        UiManager.GetUI<UI.ExitLevelUI.ExitLevelUI>().OnExitClick();

        Assert.IsType<LevelLoaderState>(session.FSM.State);
        Assert.Equal(4, session.PlayerProgress.LivesState.GetCurrentLives());
        session.FSM.Update();
    }
}
