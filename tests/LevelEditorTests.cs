using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEditorTests : EngineTest
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly LDMain _main;
    private readonly LDField _field;
    private readonly LDLevelManipulator _manipulator;

    // The editor scene without its panels and windows: LDMain and its board view over a new level, as NewLevel sets them.
    public LevelEditorTests()
    {
        _main = new GameObject("LDMain").AddComponent<LDMain>();
        _field = Prefab<LDField>();
        _main.imagesProvider = _main.gameObject.AddComponent<LDImagesProvider>();
        typeof(LDMain).GetField("field", Fields).SetValue(_main, _field);
        var level = new Match3Level { tasks = { new LevelTaskDataJson() } };
        _main.levelParameters = new Match3LevelParameters(level);
        _main.levelTasks = level.tasks;
        _field.Init(_main);
        _manipulator = new LDLevelManipulator(_main);
    }

    // a component on an inactive object (as in a prefab), its scene references pointing at fresh objects
    internal static T Prefab<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields(Fields).Where(f => f.IsDefined(typeof(SerializeField))))
        {
            var child = new GameObject(f.Name);
            child.transform.SetParent(go.transform);
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, child);
            else if (f.FieldType == typeof(Transform)) f.SetValue(c, child.transform);
            else if (f.FieldType == typeof(List<Image>)) f.SetValue(c, new List<Image>());
            else if (f.FieldType.Assembly == typeof(LDMain).Assembly)
                f.SetValue(c, typeof(LevelEditorTests).GetMethod(nameof(Prefab), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(f.FieldType).Invoke(null, null));
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(c, child.AddComponent(f.FieldType.IsAbstract ? typeof(TMPro.TextMeshProUGUI) : f.FieldType));
        }
        return c;
    }

    // the user picks a command (as LDMain.SelectCommand does) and clicks a cell of the board with the left or right button
    private void Click(LDCommandType type, object param, int x, int y, bool left = true)
    {
        var command = LDCommandsFactory.CreateCommand(type, _manipulator, param);
        var cell = _field.GetComponentsInChildren<LDCell>(true).First(c => c.Position == new IPoint(x, y));
        if (left) command.LeftClick(cell); else command.RightClick(cell);
    }

    [Fact]
    public void APlacedBlockerAndTheIngredientsTurnsAreSavedAndTheSavedLevelReadsBackWithThem()
    {
        Click(LDCommandType.PlacePiece, Common.CHOCOLATE_1, 3, 4);
        _main.levelParameters.ingredientsOnTurnsPercents = new List<int> { 30, 60 };
        _main.SaveLevelBackup("_test");

        var loaded = new List<Match3Level>();
        LDFilesBrowserWindow.levelLoaded = loaded.Add;
        var fileText = new GameObject().AddComponent<TMPro.TextMeshProUGUI>();
        fileText.text = "level_backup_test.json";
        var window = Prefab<LDFilesBrowserWindow>();
        LDFilesBrowserWindow.CurrentPath = Application.dataPath + "/"; // the browser opens on the folder it was last in
        Directory.CreateDirectory(Application.dataPath + "/other");
        try
        {
            window.FileClicked(fileText);
            LDFilesBrowserWindow.LoadLevel(-1);

            // then the user goes into a folder without that file and presses OK: nothing is read
            foreach (var list in new[] { "directoryElements", "fileElemenets" })
                typeof(LDFilesBrowserWindow).GetField(list, Fields).SetValue(window,
                    new List<LDFilesBrowserWindowElement> { Prefab<LDFilesBrowserWindowElement>() });
            fileText.text = "other";
            window.DirectoryClicked(fileText);
            window.OkClicked();
        }
        finally
        {
            LDFilesBrowserWindow.levelLoaded = l => { };
            LDFilesBrowserWindow.CurrentPath = Application.dataPath + "/";
            Directory.Delete(Application.dataPath + "/other");
            File.Delete(Application.dataPath + "/level_backup_test.json");
        }

        var read = new Match3LevelParameters(loaded.Single());
        Assert.Equal(Common.CHOCOLATE_1, new Match3LevelStructure(read).GetChipType(3, 4));
        Assert.Equal(new[] { 30, 60 }, read.ingredientsOnTurnsPercents);
        Assert.Equal(new[] { "Chocolate" }, LevelParser.ParseLevel(loaded.Single()).blockersUsed);
    }

    [Fact]
    public void BlockersStepThroughTheirLevelsModifiersGoOnlyOnColourPiecesAndARemovedCellTakesNothing()
    {
        var p = _main.levelParameters;
        var chocolate = new List<int>();
        foreach (var left in new[] { true, true, false, false })
        {
            Click(LDCommandType.PlacePiece, Common.CHOCOLATE_1, 3, 4, left);
            chocolate.Add(p.colorPattern[3, 4]);
        }
        Assert.Equal(new[] { 20, 21, 20, -1 }, chocolate);

        var modifier = new List<int>();
        Click(LDCommandType.PlacePiece, Common.GREEN, 5, 5);
        Click(LDCommandType.AddModifyer, Common.MODIFIER_BONUS_BLAST, 5, 5);
        modifier.Add(p.modifiersPattern[5, 5]);
        Click(LDCommandType.PlacePiece, Common.CHOCOLATE_1, 5, 5);
        modifier.Add(p.modifiersPattern[5, 5]);
        Click(LDCommandType.AddModifyer, Common.MODIFIER_BONUS_BLAST, 5, 5);
        modifier.Add(p.modifiersPattern[5, 5]);
        Assert.Equal(new[] { 1, 0, 0 }, modifier);

        var tile = new List<int>();
        Click(LDCommandType.PlaceTile, 1, 7, 7);
        tile.Add(p.tilesPattern[7, 7]);
        Click(LDCommandType.AddCell, null, 7, 7, false);
        tile.Add(p.tilesPattern[7, 7]);
        Click(LDCommandType.PlaceTile, 1, 7, 7);
        tile.Add(p.tilesPattern[7, 7]);
        Assert.Equal(new[] { 1, 0, 0 }, tile);
    }
}
