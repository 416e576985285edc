using System.Collections.Generic;
using System.Reflection;
using Expeditions.Camera;
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Map.Exploration;
using Expeditions.Map.PathFinding;
using Expeditions.Narrative;
using Expeditions.Narrative.Quests;
using Expeditions.Palette;
using Expeditions.Resources;
using Expeditions.Tutorial;
using LoadableContent.Core;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI;
using Match3;
using UnityEngine;
using Xunit;

public class ExpeditionsTests : SessionTest
{
    private static readonly HashSet<GridPosition> Wall = new HashSet<GridPosition>
    {
        new GridPosition(2, 0), new GridPosition(2, 1), new GridPosition(2, 2), new GridPosition(2, 3)
    };

    private static bool Walkable(GridPosition p) => p.X >= 0 && p.Y >= 0 && p.X < 6 && p.Y < 6 && !Wall.Contains(p);

    [Fact]
    public void CharacterPathGoesAroundBlockedCellsStepByStep()
    {
        var path = PathFinding.GetPath(new GridPosition(0, 0), new GridPosition(4, 0), Walkable, 20);

        Assert.Equal(new GridPosition(0, 0), path[0]);
        Assert.Equal(new GridPosition(4, 0), path[path.Count - 1]);
        Assert.DoesNotContain(path, Wall.Contains);
        for (int i = 1; i < path.Count; i++)
            Assert.True(GridPosition.Distance(path[i - 1], path[i]) < 1.5f);

        // the shortest way round a wall at x = 4 on rows 0 to 2 takes 7 steps
        Assert.Equal(8, PathFinding.GetPath(new GridPosition(0, 0), new GridPosition(5, 0),
            p => p.X >= 0 && p.Y >= 0 && p.X < 6 && p.Y < 6 && (p.X != 4 || p.Y > 2), 20).Count);
    }

    [Fact]
    public void NoPathWhenTheTargetIsFartherThanTheAllowedLength()
    {
        Assert.Null(PathFinding.GetPath(new GridPosition(0, 0), new GridPosition(4, 0), Walkable, 3));
        Assert.Null(PathFinding.GetPath(new GridPosition(0, 0), new GridPosition(9, 9), Walkable, 50));
    }

    /// An expedition as the content manager loads it: its data spawned, its model given its config and the configs
    /// its managers read (no quests, NPCs, tutorial or dialogues).
    static ExpeditionModel Expedition(GameSession session)
    {
        session.InitSoundController();
        var data = new ExpeditionData("expedition_1");
        session.CommandProcessor.Execute(new LCSpawn(LCConst.EE, data));
        var model = new ExpeditionModel(session, data, new ManifestEntry { _type = LCConst.EE, _templateId = "jungle" });
        var config = ScriptableObject.CreateInstance<ExpeditionConfig>();
        model.Initialize(config);
        config.QuestConfig = ScriptableObject.CreateInstance<QuestConfig>();
        config.QuestConfig.Quests = new List<Quest>();
        config.NPCConfig = ScriptableObject.CreateInstance<NPCConfig>();
        config.NPCConfig.Brushes = new List<NPCBrush>();
        config.TutorialConfig = ScriptableObject.CreateInstance<TutorialConfig>();
        config.TutorialConfig.Checkpoints = new List<TutorialBigStepConfig>();
        config.DialogueConfig = ScriptableObject.CreateInstance<DialogueConfig>();
        return model;
    }

    static EEBrush Brush(int hash, ObjectSpecificType specific)
    {
        var brush = ScriptableObject.CreateInstance<EEBrush>();
        (brush.Hash, brush.Specific) = (hash, specific);
        return brush;
    }

    [Fact]
    public void AnExpeditionSessionStartsOnAMapWithCloudsAndItsObjectGridHoldsEachCloudInTheCloudsLayerWithItsBrush()
    {
        var model = Expedition(NewSession());
        var resources = ScriptableObject.CreateInstance<EEMapResources>();
        resources.BrushFallback = Brush(1, ObjectSpecificType.Decal);
        (resources.SmallCloud, resources.MediumCloud, resources.BigCloud) =
            (Brush(2, ObjectSpecificType.Cloud), Brush(3, ObjectSpecificType.Cloud), Brush(4, ObjectSpecificType.Cloud));
        (resources.DynamiteGizmos, resources.Dynamite, resources.ChargeableDynamiteGizmos, resources.ChargeableDynamite) =
            (Brush(5, ObjectSpecificType.Dynamite), Brush(6, ObjectSpecificType.Dynamite), Brush(7, ObjectSpecificType.Dynamite), Brush(8, ObjectSpecificType.Dynamite));
        resources.CharacterBrush = Brush(9, ObjectSpecificType.NPC);
        // an 8x8 map explored from its corner (0, 0) but for its far quarter, which the clouds cover
        var map = new EEMapData(new GridData(8, 8), new List<EEMapObject>());
        map.SetTileMeta(new GridPosition(1, 1), VisibilityState.Hidden);
        resources.Level = new TextAsset(EEMapHolder.SerializeToJSON(map));
        // the clouds' views, as ExpeditionsGameState registers the brushes' views before the session starts
        var views = (Dictionary<int, GameObject>)typeof(BrushCatalog).GetField("_views", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BrushCatalog.Instance);
        for (int hash = 2; hash <= 4; hash++) views[hash] = new GameObject("cloud");
        // the expedition scene's map, and the session started on it as ExpeditionHolder.Load does
        var mapView = new GameObject("map").AddComponent<EEMapHolder>();
        mapView.MapResources = resources;
        mapView.Grid = new GameObject("grid").AddComponent<VisualIsometricGrid>();
        (mapView.Grid.Root, mapView.Grid.Size) = (mapView.Grid.transform, 1);
        mapView.GizmosGrid = new GameObject("gizmos").AddComponent<GizmosIsometricGrid>();
        var camera = new GameObject("camera");
        mapView.CameraBehaviour = camera.AddComponent<ExpeditionsCameraBehaviour>();
        mapView.CameraBehaviour.Camera = camera.AddComponent<ExpeditionsCamera>();
        mapView.CameraBehaviour.Camera.Camera = camera.AddComponent<Camera>();
        mapView.CameraBehaviour.Camera.Grid = mapView.Grid;
        mapView.Load();
        var expedition = new ExpeditionSession(model) { MapView = mapView, MapData = mapView.Map.Data, MapResources = resources };
        expedition.Init();
        BrushCatalog.Instance.Clear();

        Assert.Same(resources.SmallCloud, expedition.ObjectsManager.CurrentObjects.Get(MapLayer.Clouds, new GridPosition(4, 4)).BrushAsset);
        Assert.Null(expedition.ObjectsManager.CurrentObjects.Get(MapLayer.Clouds, new GridPosition(3, 3)));
    }

    [Fact]
    public void TheObjectStatesOfAMapTallerThanItIsWideReachItsTopRows()
    {
        var expedition = new ExpeditionSession(Expedition(NewSession())) { MapData = new EEMapData(new GridData(4, 8), new List<EEMapObject>()) };
        Assert.False(new ObjectsStatesManager(expedition).IsAvailable(new GridPosition(3, 7)));
    }

    [Fact]
    public void ADespawnedObjectsStateIsDespawned()
    {
        var expedition = new ExpeditionSession(Expedition(NewSession())) { MapData = new EEMapData(new GridData(4, 4), new List<EEMapObject>()) };
        var chest = new EEMapObject { Specific = ObjectSpecificType.Chest, Position = new GridPosition(1, 1), Despawned = true };

        Assert.Equal(MapObjectStateType.Despawned, new ObjectsStatesManager(expedition).ToState(chest));
    }

    [Fact]
    public void TheTutorialHighlightPutsTheLiftedElementsBackInTheirOrder()
    {
        var panel = new GameObject("panel").transform;
        var elements = new List<GameObject> { new GameObject("a"), new GameObject("b"), new GameObject("c") };
        elements.ForEach(e => e.transform.SetParent(panel));
        var ui = new GameObject("highlight").AddComponent<GenericHighlightUI>();
        ui.Hole = new GameObject("hole").AddComponent<RectTransform>();
        var model = Expedition(NewSession());
        ui.Initialize(model, null, new List<GameObject> { elements[0], elements[1] }, true, null, true, false);
        ui.Initialize(model, null, new List<GameObject>(), true, null, false, false);

        Assert.Equal(new[] { 0, 1, 2 }, elements.ConvertAll(e => e.transform.GetSiblingIndex()));
    }

    [Fact]
    public void AWonExpeditionLevelCountsInItsProgressAndTheNextContextIsItsNextLevelWhileASagaWinLeavesIt()
    {
        var session = NewSession();
        session.InitManifestManager();
        var model = Expedition(session);
        // its levels (the shipped levels file) and its start among the active contents, as the content loader does
        var levels = ScriptableObject.CreateInstance<LevelsKeeper>();
        levels.LevelsString = Resources.Load<TextAsset>("SYTAREXLevels_Nina").text;
        typeof(ExpeditionModel).GetMethod("ParseLevels", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, new object[] { levels });
        typeof(ContentManager).GetMethod("OnContentLoadSuccess", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session.ContentManager, new object[] { model });
        var stars = model.ResourcesManager.GetResourceValue(ExpeditionResource.Stars);
        // a win as M3Core.GameFinishedPlayerWin reports it: to each active content's model
        void Win(Match3ContextBase level) { foreach (var content in level.GetActiveContentModels<LCModel>()) content.OnLevelWin(level); }

        var first = session.Match3ContextKeeper.CreateContext(Match3ContextType.Expeditions);
        Assert.Equal(0, first.LevelStructure.GetLevelInd());
        Win(first);
        Assert.Equal((1, 1), (model.ExpeditionData.LevelsComplete, stars.Value));
        var next = session.Match3ContextKeeper.CreateContext(Match3ContextType.Expeditions);
        Assert.Equal((1, 1), (next.LevelIndInProgress, next.LevelStructure.GetLevelInd()));

        Win(session.Match3ContextKeeper.CreateContext(Match3ContextType.Saga));
        Assert.Equal((1, 1), (model.ExpeditionData.LevelsComplete, stars.Value));
    }
}
