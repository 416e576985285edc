/*
 * Drives the level editor scene: on Start it wires the window controller, panels and field to
 * itself, hooks the file browser's load callback, creates the command selector and
 * LDLevelManipulator, then reopens the last level or a blank one. A loaded level becomes a
 * Match3LevelParameters instance plus a task list that the panels and field read, and cell edits
 * come back through CellChanged to redraw the field. The Level property turns the current
 * parameters back into a Match3Level, which LoadLevel uses to start play through the GameSession
 * state machine after writing JSON backups.
 */
using System.Collections.Generic;
using System.IO;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Match3;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;

public class LDMain : MonoBehaviour
{
    public LDImagesProvider imagesProvider;

    [SerializeField]
    private LDWindowsController windowsController;
    [SerializeField]
    private LDPanels panels;
    [SerializeField]
    private LDField field;
    private LDCommandSelector commandSelector;
    private LDLevelManipulator levelManipulator;
    private StartBoostersInfo startBoosters = new StartBoostersInfo();
    private GameSession GameSession { get; set; }
    [HideInInspector]
    public Match3LevelParameters levelParameters = null;
    [HideInInspector]
    public List<LevelTaskDataJson> levelTasks = null;
    [HideInInspector]
    public string levelVersion = null;
	/// <summary>
	/// Static, so it outlives this component and a later Start reopens the level last set here
	/// instead of a blank one.
	/// </summary>
	private static Match3Level level;
    public static int HORIZONTAL_WALL = 2;
    public static int VERTICAL_WALL = 4;

    public bool beesAndUdertilesShowing;

    private void Start()
    {
        windowsController.Init(this);
        panels.Init(this);
        field.Init(this);
        // Levels picked in the file browser replace the current one through LevelChanged.
        LDFilesBrowserWindow.levelLoaded = LevelChanged;
        commandSelector = new LDCommandSelector();
        levelManipulator = new LDLevelManipulator(this);
        if (level != null)
        {
            LevelChanged(level);
        }
        else
        {
            NewLevel();
        }
    }

    /// <summary>
    /// Must be called before LoadLevel, which builds the match context and switches state through
    /// this session.
    /// </summary>
    public void SetGameSession(GameSession gs)
    {
        this.GameSession = gs;
        LDQuitHandler.Init(this, this.GameSession);
    }

    /// <summary>
    /// Sets the static level, parameters, tasks and version first, then re-initialises the field
    /// and panels.
    /// </summary>
    private void LevelChanged(Match3Level changeLevel)
    {
        level = changeLevel;
        levelParameters = new Match3LevelParameters(level);
        levelTasks = changeLevel.tasks;

        if (changeLevel.version == 0)
        {
            levelVersion = "0";
        }
        else
        {
            levelVersion = changeLevel.version.ToString();
        }

        RefreshField();
        panels.InitParamsPanelWithLevel();
        panels.InitLevelOperationsPanelWithLevel();
        InitTasks();
    }

    public void RefreshField()
    {
        field.InitFieldWithLevel();
    }

    public void InitTasks()
    {
        panels.InitTasksPanelWithTasks(levelTasks);
    }

    public void ReinitTasks()
    {
        panels.ReinitTasks();
    }

    public Match3Level Level
    {
        // Besides building the level, this getter overwrites the static level, takes its index
        // from the file browser and parses levelVersion, leaving version 0 when parsing fails.
        get
        {
            level = levelParameters.ToLevel();
            level.index = LDFilesBrowserWindow.LevelWithLastAction;
            int.TryParse(levelVersion, out level.version);
            // Tasks flagged all get their Amount recomputed from the board, for example
            // LOWER_INGRIDIENT takes the current lowering-ingredient count; other tasks keep the
            // amounts set in the panel.
            levelTasks.ForEach(t =>
            {
                if (t.all)
                {
                    switch (t.Type)
                    {
                        case Match3.LevelTaskType.LOWER_INGRIDIENT:
                            {
                                t.Amount = levelParameters.LoweringIngridientsCount();
                                break;
                            }
                        case Match3.LevelTaskType.RELEASE_GUMJAR:
                            {
                                t.Amount = levelParameters.GumsInGumJarsCount();
                                break;
                            }
                        case Match3.LevelTaskType.REMOVE_ARROW:
                            {
                                t.Amount = levelParameters.IceCreamModifyersCount();
                                break;
                            }
                    }
                }
            });
            level.tasks = levelTasks;
            // Needs at least one task, which NewLevel supplies by adding a default one.
            level.description = string.Format("text://task.{0}.description", levelTasks[0].type);
            return level;
        }
    }

    public void NewLevel()
    {
        Match3Level emptyLevel = new Match3Level();
        // One default task is added so code reading levelTasks[0] has an entry; index -1 marks the
        // level as unnumbered.
        emptyLevel.tasks = new List<LevelTaskDataJson>();
        LevelTaskDataJson taskData = new LevelTaskDataJson();
        emptyLevel.tasks.Add(taskData);
        emptyLevel.index = -1;
        LevelChanged(emptyLevel);
    }

    public void LoadLevel()
    {
        // Two backups of the current edits, suffixed _play and _last, are written before play
        // starts.
        SaveLevelBackup("_play");
        SaveLevelBackup("_last");

        // The context gets a fresh parameters object made from Level, so play starts from the
        // edits as they are now, and the editor's own parameters are not handed over.
        Match3ContextBase context = this.GameSession.Match3ContextKeeper.CreateContext(
            new Match3LevelStructure(new Match3LevelParameters(this.Level)),
            Match3ContextType.LevelEditor);

        // The new FSM state loads Match3Scene and passes the selected start boosters to the
        // prewarm state.
        this.GameSession.FSM.SetState(new LevelLoaderState(
            this.GameSession,
            new Match3PrewarmState(
                UIPath.FromType<UI.LevelLoadingUI.LevelLoadingUI>(),
                this.GameSession,
                context,
                startBoosters),
            "Match3Scene"));
    }

    public void OpenWindow(LDWindowType windowType, LDBaseWindowModel model = null)
    {
        windowsController.OpenWindow(windowType, model);
    }

    public bool IsWindowOpened(LDWindowType windowType)
    {
        return windowsController.IsWindowOpened(windowType);
    }

    public void SelectCommand(LDCommandType type, System.Object param = null)
    {
        // The command receives the manipulator together with the optional parameter.
        commandSelector.SelectCommand(type, levelManipulator, param);
    }

    public void DisableCommand()
    {
        commandSelector.DisableCommand();
    }

    public LDCommand CurrentCommand
    {
        get { return commandSelector.CurrentCommand; }
    }

    public void OpenModifyerPanel(LDModifyerPanelType type, object param = null)
    {
        panels.OpenModifyerPanel(type, param);
    }

    public void CloseModifyerPanels()
    {
        panels.CloseModifyerPanels();
    }

    public void CellChanged(IPoint position)
    {
        // Redraw hook that LDLevelManipulator calls after each change.
        field.InitCell(position);
    }

    public void RemoveUndertile(IPoint position)
    {
        field.RemoveUndertile(position);
    }

    public void RemoveBlanket(ChipColor color)
    {
        field.RemoveBlanket(color);
    }

    /// <summary>
    /// False if the rectangle overlaps an existing undertile or contains any inactive cell.
    /// Example: size 2x2 at (3,4) checks cells (3,4), (4,4), (3,5) and (4,5).
    /// </summary>
    public bool CheckPositionForUndertile(IPoint position, Vector2 size)
    {
        IPoint cell = GetCellWithUndertile(position, size);
        Debug.Log(cell);
        if (cell != IPoint.NAN)
        {
            Debug.Log("FALSE");
            return false;
        }
        for (int x = position.X; x < position.X + size.x; x++)
        {
            for (int y = position.Y; y < position.Y + size.y; y++)
            {
                if (!field.CellActive(x, y))
                {
                    return false;
                }
            }
        }
        Debug.Log("TRUE");
        return true;
    }

    /// <summary>
    /// Scans the whole undertile pattern and returns the anchor of the first undertile whose
    /// rectangle, with width and height from fields 1 and 2 of its string, overlaps any cell of the
    /// requested rectangle, or NAN. Example: "1|2|2|0" at (1,1) covers x and y 1 to 2, so a 1x1
    /// query at (2,2) returns (1,1).
    /// </summary>
    public IPoint GetCellWithUndertile(IPoint position, Vector2 size)
    {
        for (int x = 0; x < levelParameters.undertilePattern.GetLength(0); x++)
        {
            for (int y = 0; y < levelParameters.undertilePattern.GetLength(1); y++)
            {
                if (!string.IsNullOrEmpty(levelParameters.undertilePattern[x, y]))
                {
                    string[] vals = levelParameters.undertilePattern[x, y].Split('|');

                    int xx = int.Parse(vals[1]);
                    int yy = int.Parse(vals[2]);
                    Debug.Log(position + "  " + size);
                    Debug.Log("Ex " + x + ";" + y + "   " + xx + " / " + yy);
                    for (int d = 0; d < size.x; d++)
                    {
                        for (int dd = 0; dd < size.y; dd++)
                        {
                            int xxx = position.X + d;
                            int yyy = position.Y + dd;
                            Debug.Log("NEW " + xxx + ";" + yyy);

                            if (xxx >= x && xxx < x + xx && yyy >= y && yyy < y + yy)
                            {
                                Debug.Log("RET " + position + "  " + x + " / " + y);
                                return new IPoint(x, y);
                            }
                        }
                    }

                }
            }
        }
        Debug.Log("NAN");
        return IPoint.NAN;
    }

    public void ShowBeesAndUndertiles()
    {
        // Flips the flag and passes the new state to the field.
        beesAndUdertilesShowing = !beesAndUdertilesShowing;
        field.ShowBeesAndUndertiles(beesAndUdertilesShowing);
    }

    public void SetStartBoosterSelected(StartBoosterType boosterType, bool isSelected)
    {
        // Existing entries of this type are removed first, so each type is listed at most once and
        // deselecting just drops it.
        startBoosters.selectedBoosters.RemoveAll(a => a.Type == boosterType);
        if (isSelected)
        {
            startBoosters.selectedBoosters.Add(new StartBooster(boosterType, true));
        }
    }

    /// <summary>
    /// Same task recomputation as Level, but the local level hides the static field, so the stored
    /// editor level is left as it was and the index is always -1. The pretty-printed JSON goes to
    /// level_backup plus postfix under Application.dataPath, replacing any earlier file of that
    /// name.
    /// </summary>
    public void SaveLevelBackup(string postfix) {
        Match3LevelsDataJsonContainer data = new Match3LevelsDataJsonContainer();
		Match3Level level = levelParameters.ToLevel();
		level.index = -1;
		levelTasks.ForEach(t =>
		{
			if (t.all)
			{
				switch (t.Type)
				{
					case Match3.LevelTaskType.LOWER_INGRIDIENT:
					{
						t.Amount = levelParameters.LoweringIngridientsCount();
						break;
					}
					case Match3.LevelTaskType.RELEASE_GUMJAR:
					{
						t.Amount = levelParameters.GumsInGumJarsCount();
						break;
					}
					case Match3.LevelTaskType.REMOVE_ARROW:
					{
						t.Amount = levelParameters.IceCreamModifyersCount();
						break;
					}
				}
			}
		});
		level.tasks = levelTasks;
		level.description = string.Format("text://task.{0}.description", levelTasks[0].type);
		data.configs.Add(level);
		string jsonString = JsonUtility.ToJson(data,true);
		File.WriteAllText(Application.dataPath+"/level_backup"+postfix+".json", jsonString );
    }
}
