/*
 * Level-designer window that browses folders and reads or writes level files, each a JSON
 * container of Match3Level entries with version text around it. Open sets Save or Load mode from
 * the model, and UpdateBrowser lists the directory stored in PlayerPrefs. Clicking a file stores
 * its name in a static field, and OK treats the input text as a 1-based level number. Static
 * methods reuse that stored file and path to step through levels or save the current one without
 * reopening the window. They report results through the static levelLoaded and levelNumChanged
 * actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LDFilesBrowserWindow : LDBaseWindow
{
    /// <summary>
    /// PlayerPrefs key under which the browsed directory is kept between sessions.
    /// </summary>
    public static readonly string CURRENT_PATH_SAVE_PARAMETER = "LevelDesignerCurrentPath";

    [SerializeField]
    private GameObject parseButton;
    [SerializeField]
    private TextMeshProUGUI headerText;
    [SerializeField]
    private Image headerImage;
    [SerializeField]
    private TMP_InputField currentFileText;
    [SerializeField]
    private GameObject backButton;
    [SerializeField]
    private TextMeshProUGUI currentPathLabel;
    [SerializeField]
    private List<LDFilesBrowserWindowElement> directoryElements;
    [SerializeField]
    private List<LDFilesBrowserWindowElement> fileElemenets;

    /// <summary>
    /// Text of the file row currently highlighted green, or null when no file is selected.
    /// </summary>
    private TextMeshProUGUI selectedFileText;
    /// <summary>
    /// Original file label colour, read in Awake, used to un-highlight a row.
    /// </summary>
    private Color fileTextBaseColor;

    [SerializeField]
    private GameObject RestoreLvlBtn;

    /// <summary>
    /// Set in Awake; TrySaveLevelFast saves through it, so it only works after a browser window has
    /// awakened.
    /// </summary>
    private static LDFilesBrowserWindow instance;

    private LDFilesBrowserMode mode;
    private Match3Level levelModel;

    /// <summary>
    /// Static so the static load and save helpers can use the last picked file after the window
    /// closes.
    /// </summary>
    private static string fileName;

    public static string CurrentPath
    {
        get
        {
            // Falls back to the project's data folder, with a trailing slash, when nothing is
            // stored.
            string path = PlayerPrefs.GetString(CURRENT_PATH_SAVE_PARAMETER, Application.dataPath + "/");
            if (!Directory.Exists(path))
            {
                // A stored directory that no longer exists is replaced and the fallback is
                // persisted.
                path = Application.dataPath + "/";
                PlayerPrefs.SetString(CURRENT_PATH_SAVE_PARAMETER, path);
            }
            return path;
        }
        set
        {
            string path = value;
            // Every stored path ends in '/', so callers can append a name directly, and
            // BackClicked relies on that trailing slash.
            if (!path.EndsWith("/"))
                path += "/";
            PlayerPrefs.SetString(CURRENT_PATH_SAVE_PARAMETER, path);
        }
    }

    /// <summary>
    /// Index of the last level loaded or saved; -1 means none, which blocks TrySaveLevelFast.
    /// </summary>
    public static int LevelWithLastAction = -1;
    /// <summary>
    /// Both events start with no-op handlers so they can be invoked without a null check.
    /// </summary>
    public static Action<int> levelNumChanged = a => { };
    public static Action<Match3Level> levelLoaded = a => { };

    private void Awake()
    {
        // Needs at least one file element in the list, which also serves as the template for
        // cloning.
        fileTextBaseColor = fileElemenets[0].GetComponentInChildren<TextMeshProUGUI>().color;

        parseButton.SetActive(Application.isEditor);

        instance = this;
        if (currentFileText.onSubmit == null)
            currentFileText.onSubmit = new TMP_InputField.SubmitEvent();
        // Pressing Enter in the level-number field acts like the OK button.
        currentFileText.onSubmit.AddListener((str) => { OkClicked(); });
    }

    public override void Open(LDBaseWindowModel model)
    {
        currentFileText.ActivateInputField();

        base.Open(model);

        LDFilesBrowserWindowModel fileBrowserModel = model as LDFilesBrowserWindowModel;
        if (fileBrowserModel == null)
        {
            Debug.LogError("Files browser window model missed");
            return;
        }
        mode = fileBrowserModel.Mode;
        levelModel = fileBrowserModel.Level;
        switch (mode)
        {
            case LDFilesBrowserMode.Save:
                headerText.text = "Save level";
                headerImage.color = Color.red;
                break;
            case LDFilesBrowserMode.Load:
                headerText.text = "Load level";
                headerImage.color = Color.green;
                break;
        }

        UpdateBrowser();
    }

    private void UpdateBrowser()
    {
        // The back button is shown only when the path has more than one '/', e.g. "C:/Game/" has
        // two and shows it, "C:/" has one and hides it.
        backButton.SetActive(CurrentPath.Count(x => x.Equals('/')) > 1);
        currentFileText.text = "";
        string[] directories = Directory.GetDirectories(CurrentPath).Select(x => Path.GetFileName(x)).ToArray();
        UpdateDirectories(directories);
        // Unity .meta files are left out of the file list.
        string[] files = Directory.GetFiles(CurrentPath).Where(x => !Path.GetFileName(x).Contains(".meta")).Select(x => Path.GetFileName(x)).ToArray();
        UpdateFiles(files);
        currentPathLabel.text = CurrentPath;
        // Run after the directory clones, which are placed first, so the back button stays above
        // them.
        backButton.transform.SetAsFirstSibling();

        // Restore is offered only in Load mode and only when the backup file exists in the data
        // folder.
        RestoreLvlBtn.gameObject.SetActive(mode == LDFilesBrowserMode.Load && File.Exists(Application.dataPath + "/level_backup_last.json"));
    }

    private void UpdateDirectories(string[] directories)
    {
        UpdateElementsList(directoryElements, directories, true);
    }

    private void UpdateFiles(string[] files)
    {
        UpdateElementsList(fileElemenets, files, false);
    }

    /// <summary>
    /// Pooled list: it grows by cloning elements[0] (so the list must not be empty) and never
    /// shrinks. With 3 elements and 5 names, 2 clones are made. A later call with 2 names hides the
    /// last 3.
    /// </summary>
    private void UpdateElementsList(List<LDFilesBrowserWindowElement> elements, string[] names, bool atTop)
    {
        while (elements.Count < names.Length)
        {
            LDFilesBrowserWindowElement newElem = Clone(elements[0], atTop);
            elements.Add(newElem);
        }
        for (int i = 0; i < names.Length; ++i)
        {
            elements[i].gameObject.SetActive(true);
            elements[i].Init(names[i]);
        }
        for (int i = names.Length; i < elements.Count; ++i)
            elements[i].gameObject.SetActive(false);
    }

    private LDFilesBrowserWindowElement Clone(LDFilesBrowserWindowElement source, bool atTop)
    {
        GameObject dir = Instantiate(source.gameObject);
        Transform dirTransform = dir.transform;
        // Same parent as the template; the scale is reset to one after re-parenting.
        dirTransform.SetParent(source.transform.parent);
        dirTransform.localScale = Vector3.one;
        // Directory rows go to the top of the shared parent, file rows to the bottom.
        if (atTop)
            dirTransform.SetAsFirstSibling();
        else
            dirTransform.SetAsLastSibling();

        return dir.GetComponent<LDFilesBrowserWindowElement>();
    }

    [UICallback]
    public void CancelClicked()
    {
        controller.CloseWindow();
    }

    [UICallback]
    public void OkClicked()
    {
        // The typed number is 1-based. Text that is not a number counts as 1, so it becomes index
        // 0, while "0" becomes -1 and stops here, as does having no file selected.
        int id;
        if (!int.TryParse(currentFileText.text, out id))
            id = 1;

        id--;

        if (id == -1 || string.IsNullOrEmpty(fileName))
            return;

        LoadLevel(CurrentPath + fileName, id);
    }

    private void LoadLevel(string path, int levelIndex)
    {
        // A file that deserializes to null is treated as an empty container, so Save can write to
        // it.
        Match3LevelsDataJsonContainer container = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(File.ReadAllText(path)));
        if (container == null)
            container = new Match3LevelsDataJsonContainer();

        switch (mode)
        {
            case LDFilesBrowserMode.Save:
                SaveLevel(path, levelIndex, container);
                break;
            case LDFilesBrowserMode.Load:
                // Set before raising levelLoaded, for whichever handlers read it during the load.
                LDGoalsPanel.goalDeactivatedCheckDisabled = true;
                if (container.configs.Any(a => a.index == levelIndex))
                {
                    Match3Level lvl = container.configs.First(a => a.index == levelIndex);
                    levelLoaded.CallSafe(lvl);
                    Debug.Log("Level " + levelIndex + " loaded");
                }
                else
                {
                    Debug.LogError("Level " + levelIndex + " not found");
                    // A missing level returns without notifying listeners, and the window stays
                    // open.
                    return;
                }
                break;
        }

        // Reached after a save or a successful load; the window closes only here.
        levelNumChanged(levelIndex);
        LevelWithLastAction = levelIndex;

        controller.CloseWindow();
    }

    /// <summary>
    /// An existing entry with the same index is removed and the new one appended, so replaced
    /// levels move to the end of the list. The result is written to the selected file with version
    /// 0, whichever path was used for reading.
    /// </summary>
    private void SaveLevel(string path, int levelIndex, Match3LevelsDataJsonContainer container = null)
    {
        if (container == null)
        {
            container = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(File.ReadAllText(path)));
            if (container == null)
                container = new Match3LevelsDataJsonContainer();
        }

        if (container.configs.Any(a => a.index == levelIndex))
        {
            container.configs.Remove(container.configs.First(a => a.index == levelIndex));
            Debug.Log("Level " + levelIndex + " saved changed");
        }
        else
        {
            Debug.LogError("Level " + levelIndex + " saved as new");
        }

        // The edited level takes the chosen index before it is stored.
        levelModel.index = levelIndex;

        container.configs.Add(levelModel);

        File.WriteAllText(CurrentPath + fileName, ConfigFilesVersionHelper.AddVersionText(JsonUtility.ToJson(container, true), 0));
    }

    private void ParseAllLevels(Match3LevelsDataJsonContainer container)
    {
        string newPath = CurrentPath + "Parsed.csv";
        var configs = container.configs;
        // The first line sets the comma separator for spreadsheet programs, followed by the column
        // header row.
        string txt = "sep=,\nLevel,Task name#1,Task count#1,Task name#2,Task count#2,moves,colors,honey,chocolate,block,cookie,wall,gum,jar,flowerbed,liquorice,coin,liquorice static,blanket,owl\n";
        for (int i = 0; i < 3 * 175; ++i)
        {
            // One row per index in order; an index with no level gives Find's null to the parser.
            var lev = configs.Find(l => l.index == i);
            txt += LevelParser.ParseLevel(lev) + "\n";
        }
        File.WriteAllText(newPath, txt);
    }

    public static void LoadPrevLevel()
    {
        LoadLevelByDeltaInd(-1);
    }

    public static void LoadNextLevel()
    {
        LoadLevelByDeltaInd(1);
    }

    private static void LoadLevelByDeltaInd(int deltaInd)
    {
        Match3LevelsDataJsonContainer container = GetAllLevelsInCurrentFile();

        // Wraps around the sorted list. With indices [0,1,2] and last level 2, +1 gives 3 and
        // wraps to 0. If the last level is not in the file, FindIndex gives -1, so next gives the
        // first entry and previous gives -2, which wraps to the last.
        int ind = container.configs.FindIndex(a => a.index == LevelWithLastAction) + deltaInd;
        if (container.configs.Count <= ind)
            ind = 0;
        if (ind < 0)
            ind = container.configs.Count - 1;

        LoadLevel(container.configs[ind].index, container);
    }

    /// <summary>
    /// Same lookup as the instance load path, but it never closes a window, so prev/next can be
    /// used while the browser is hidden.
    /// </summary>
    public static void LoadLevel(int level, Match3LevelsDataJsonContainer container = null)
    {
        if (container == null)
            container = GetAllLevelsInCurrentFile();

        LDGoalsPanel.goalDeactivatedCheckDisabled = true;
        if (container.configs.Any(a => a.index == level))
        {
            Match3Level lvl = container.configs.First(a => a.index == level);
            levelLoaded.CallSafe(lvl);
            Debug.Log("Level " + level + " loaded");
        }
        else
        {
            Debug.LogError("Level " + level + " not found");
            return;
        }

        levelNumChanged(level);
        LevelWithLastAction = level;
    }

    private static Match3LevelsDataJsonContainer GetAllLevelsInCurrentFile()
    {
        Match3LevelsDataJsonContainer container = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(File.ReadAllText(CurrentPath + fileName)));
        // Sorting by index makes prev/next follow level numbers, not file order, which SaveLevel
        // changes by appending.
        container.configs = container.configs.OrderBy(a => a.index).ToList();
        return container;
    }

    [UICallback]
    public void DirectoryClicked(TextMeshProUGUI text)
    {
        // The setter keeps the trailing slash, and the file selection is cleared because it
        // belonged to the old folder.
        CurrentPath = CurrentPath + text.text + "/";
        fileName = null;
        if (selectedFileText != null)
        {
            selectedFileText.color = fileTextBaseColor;
            selectedFileText = null;
        }
        UpdateBrowser();
    }

    [UICallback]
    public void FileClicked(TextMeshProUGUI text)
    {
        fileName = text.text;
        if (selectedFileText != null)
            selectedFileText.color = fileTextBaseColor;
        selectedFileText = text;
        text.color = Color.green;
    }

    [UICallback]
    public void BackClicked()
    {
        // "C:/Game/Levels/" splits into C:, Game, Levels and an empty string; dropping the last
        // two gives "C:/Game", and the setter adds the slash back.
        List<string> parts = CurrentPath.Split('/').ToList();
        parts.RemoveAt(parts.Count - 1);
        parts.RemoveAt(parts.Count - 1);
        CurrentPath = string.Join("/", parts.ToArray());
        fileName = null;
        UpdateBrowser();
    }

    /// <summary>
    /// Merges every level from v1.txt into the main file: matching indices are replaced in place,
    /// new ones appended.
    /// </summary>
    public void ChangeLevels()
    {
        string path2 = CurrentPath + "SYTAREXLevels_Main.txt";
        string parsedText2 = File.ReadAllText(path2);
        Match3LevelsDataJsonContainer parsedContainer2 = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(parsedText2));

        string text = File.ReadAllText(CurrentPath + "v1.txt");
        Match3LevelsDataJsonContainer container = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(text));

        long versionNum = ConfigFilesVersionHelper.GetVersion_New(text);
        // If the incoming file's version is lower than the main file's, the error is logged and
        // the merged file is written with version 0.
        if (versionNum < ConfigFilesVersionHelper.GetVersion_New(parsedText2))
        {
            Debug.LogError("New levels version is older than previous");
            versionNum = 0;
        }

        foreach (Match3Level lev in container.configs)
        {
            Debug.Log("WTF " + lev.index);
            var prevLevel = parsedContainer2.configs.FirstOrDefault(c => c.index == lev.index);
            if (prevLevel == null)
            {
                Debug.Log("Level with index " + lev.index + " added");
                parsedContainer2.configs.Add(lev);
            }
            else
            {
                Debug.Log("Level with index " + lev.index + " changed");
                parsedContainer2.configs[parsedContainer2.configs.IndexOf(prevLevel)] = lev;
            }
        }

        File.WriteAllText(path2, ConfigFilesVersionHelper.AddVersionText(JsonUtility.ToJson(parsedContainer2, true), versionNum));
    }

    /// <summary>
    /// Fills every index from 0 to levelCount-1 that has no level with a copy of the file's first
    /// entry, keeping the file's version.
    /// </summary>
    public void AddLevelsToCount(int levelCount)
    {
        string path = CurrentPath + "SYTAREXLevels_Main.txt";
        string parsedText = File.ReadAllText(path);
        Match3LevelsDataJsonContainer parsedContainer = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(parsedText));
        List<int> levelInd = parsedContainer.configs.Select(c => c.index).ToList();

        for (int i = 0; i < levelCount; ++i)
        {
            if (!levelInd.Contains(i))
            {
                Match3Level copy = CopyLevel(parsedContainer.configs[0]);
                copy.index = i;
                parsedContainer.configs.Add(copy);
            }
        }

        File.WriteAllText(path, ConfigFilesVersionHelper.AddVersionText(JsonUtility.ToJson(parsedContainer, true), ConfigFilesVersionHelper.GetVersion_New(parsedText)));
    }

    public void AddRandomnizedLevelsToCount(int levelCount)
    {
        string path = CurrentPath + "SYTAREXLevels_Main.txt";
        string parsedText = File.ReadAllText(path);
        Match3LevelsDataJsonContainer parsedContainer = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(ConfigFilesVersionHelper.RemoveVersionText(parsedText));

        // Only levels with index 50 or more are sampled.
        int startIndexForRandomizing = 50;

        List<Match3Level> notMechanicLevels = parsedContainer.configs.Where(c => c.index >= startIndexForRandomizing).ToList();

        int index = 470;
        int randomizationGroupSize = 60;
        int toAddInGroup = 10;
        // With indices 50 to 179 (130 levels), total is 2. Group 0 then holds indices 50–59 and
        // group 1 holds 50–119, because each group takes every sampled index below 60 times its
        // group number.
        int total = notMechanicLevels.Count / randomizationGroupSize;
        // Exits with no change if there are fewer than 60 sampled levels or the file already holds
        // levelCount levels.
        if (total == 0 || parsedContainer.configs.Count >= levelCount)
            return;
        while (true)
        {
            List<List<Match3Level>> lists = new List<List<Match3Level>>();
            for (int i = 0; i < total; ++i)
                lists.Add(notMechanicLevels.Where(l => l.index > 0 && l.index < randomizationGroupSize * (i + 1)).ToList());

            for (int i = 0; i < total; ++i)
            {
                List<Match3Level> list = lists[i];
                // The start is a random multiple of 10; Unity's int Range excludes its upper
                // bound, so a 10-level group always starts at 0.
                int rng = UnityEngine.Random.Range(0, list.Count / toAddInGroup) * 10;
                for (int j = rng; j < rng + toAddInGroup; ++j)
                {
                    Debug.Log(j + " / " + list.Count);
                    Match3Level copy = CopyLevel(list[j]);
                    // Copies get new indices counting up from 470 and version -10.
                    copy.index = index++;
                    copy.version = -10;
                    parsedContainer.configs.Add(copy);
                    // Levels are added one at a time, so the count reaches levelCount exactly;
                    // that is the only way out of the loop.
                    if (parsedContainer.configs.Count == levelCount)
                    {
                        File.WriteAllText(path, ConfigFilesVersionHelper.AddVersionText(JsonUtility.ToJson(parsedContainer, true), ConfigFilesVersionHelper.GetVersion_New(parsedText)));
                        return;
                    }
                }
                for (int j = rng + toAddInGroup - 1; j >= rng; --j)
                    list.RemoveAt(j);
            }
        }
    }

    private Match3Level CopyLevel(Match3Level level)
    {
        // Deep copy by JSON round-trip, covering only fields JsonUtility serializes.
        return JsonUtility.FromJson<Match3Level>(JsonUtility.ToJson(level));
    }

    public void RestoreLevel()
    {
        // Looks up the entry with index -1 in the backup file. On success LevelWithLastAction
        // becomes -1, so TrySaveLevelFast refuses until another level is loaded.
        LoadLevel(Application.dataPath + "/level_backup_last.json", -1);
    }

    public static bool TrySaveLevelFast(Match3Level level)
    {
        // Needs a level loaded or saved before, an existing selected file and a real index;
        // otherwise the caller gets false and nothing is written.
        if (LevelWithLastAction == -1 || !File.Exists(CurrentPath + fileName) || level.index == -1)
            return false;

        instance.levelModel = level;
        instance.SaveLevel(CurrentPath + fileName, level.index);
        return true;
    }
}
