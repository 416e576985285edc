/*
 * Loading state that fetches the match-3 levels file, keeps it locally, builds the session's level
 * provider and picks the next game state from the configured load type. When the inherited
 * download flow calls DownloadComplete, a good download is saved first, and the local file is
 * parsed either way. Parsing either deserializes all levels through JsonUtility or scans the text
 * once to record each level's span and index, then hands the raw text and spans to the provider.
 * OnExit finishes session setup and removes the loading UI unless the normal path kept it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UI.GameLoadingUI;
using UnityEngine;
using Utils;

public class Match3LevelsLoadingState : ConfigFilesLoadingState {
    /// <summary>
    /// Cleared only on the NORMAL path, where the loading screen is left for the town scene loader.
    /// </summary>
    private bool _needToDestroyLoadingScreen;

    public Match3LevelsLoadingState(GameSession gameSession) : base(gameSession) {
        _needToDestroyLoadingScreen = true;

        // Pairs the .md5 URL with the .zip URL; the local levels path given here is the file both
        // parsers read later.
        _data = new DownloaderMono.DownloaderMonoData(Constants.GetLevelsUrl_Static() + ".md5",
                                        Constants.LocalLevelsPath,
                                        Path.GetFileNameWithoutExtension("SYTAREXLevels_Main.txt"), "SYTAREXLevels_Main.txt",
                                        Constants.GetLevelsUrl_Static() + ".zip", Constants.GetLocalPath(string.Empty), true);
    }

    protected override void DownloadComplete(DownloadResult result, string downloadedGameDataString) {
        // Only an Ok result with content is saved; otherwise whatever file already sits at the
        // local levels path is parsed.
        if (result == DownloadResult.Ok && !string.IsNullOrEmpty(downloadedGameDataString)) {
            Debug.LogError("Downloaded levels saved");
            SaveFileToLocal(downloadedGameDataString);
        }

        InitLoadAllLevels();
        SetNextFSMState();
    }

    /// <summary>
    /// Empty profiling hooks, so the sample calls around the parser do nothing.
    /// </summary>
    private void DBGBeginSample(string name) {

    }

    private void DBGEndSample() {

    }

    private void InitLoadAllLevels() {

        DBGBeginSample("ParseLevels");
        var st = DateTime.UtcNow;
        if (GameLoadingUI.UseOldLevelInit) {
            string levelsJson = File.ReadAllText(Constants.LocalLevelsPath);
            levelsJson = ConfigFilesVersionHelper.RemoveVersionText(levelsJson);
            Match3LevelsDataJsonContainer container = JsonUtility.FromJson<Match3LevelsDataJsonContainer>(levelsJson);
            // Sorting by each level structure's index puts the list in level order whatever the
            // order in the file.
            var levels = container.configs.Select(a => new Match3LevelData(a)).OrderBy(a => a.GetLevelStructure().GetLevelInd()).ToList();
            GameSession.SetMatch3Levels(new Match3LevelsProvider(levels));
        } else {
            InitLoadAllLevels_New();
        }

        // Logs the parse time in milliseconds through the error log.
        Debug.LogError("1: " + (DateTime.UtcNow - st).TotalMilliseconds);

        DBGEndSample();
    }

    /// <summary>
    /// Records each level object's start offset, length and index without deserializing it.
    /// Everything up to and including the first '{' is skipped, so depth counts objects inside the
    /// outer one: depth 0 to 1 marks a level's start, back to 0 its end. Example: in
    /// {"configs":[{"index":3}]} the '{' at offset 12 starts a level and its '}' at 22 gives
    /// str_length 22 - 12 + 1 = 11.
    /// </summary>
    private void InitLoadAllLevels_New() {
        string levelsStr = File.ReadAllText(Constants.LocalLevelsPath);
        int brackedCount = 0;
        List<UnparsedMatch3LevelData> levels = new List<UnparsedMatch3LevelData>();
        UnparsedMatch3LevelData currLevelData = new UnparsedMatch3LevelData();

        string indSearchKey = "index\":";
        int indSearchKeyLength = indSearchKey.Length;
        int searchKeyInd = -1;
        bool configStarted = false;

        for (int i = 0; i < levelsStr.Length; i++) {
            if (!configStarted) {
                if (levelsStr[i] == '{') {
                    configStarted = true;
                }
                continue;
            }
            DBGBeginSample("ParseLevels_1");
            if (levelsStr[i] == '{') {
                if (brackedCount == 0) {
                    currLevelData.str_ind_start = i;
                }
                brackedCount++;
            } else if (levelsStr[i] == '}') {
                brackedCount--;
                if (brackedCount == 0) {
                    currLevelData.str_length = i - currLevelData.str_ind_start + 1;
                    levels.Add(currLevelData);
                    currLevelData = new UnparsedMatch3LevelData();
                }
            } else if (currLevelData.Index == -1) {
                DBGBeginSample("ParseLevels_2");
                // The key is matched one character at a time; a mismatch resets the match, and a
                // new attempt starts only at an 'i'.
                if (searchKeyInd == -1 && levelsStr[i] == 'i') {
                    searchKeyInd = 0;
                }

                if (searchKeyInd != -1) {
                    DBGBeginSample("ParseLevels_3");
                    if (levelsStr[i] == indSearchKey[searchKeyInd]) {
                        searchKeyInd++;
                    } else {
                        searchKeyInd = -1;
                    }
                    DBGEndSample();
                    DBGBeginSample("ParseLevels_4");
                    if (searchKeyInd == indSearchKeyLength) {
                        searchKeyInd = -1;

                        // Reads from just after the colon up to the next ',' or '}', looking at
                        // most 15 characters ahead; if neither appears, Index stays unset.
                        // Example: "index":42, gives "42" and Index 42.
                        int numberStartInd = i + 1;
                        for (int j = 0; j < 15; j++) {
                            int currNumberSymbolInd = numberStartInd + j;
                            if (levelsStr[currNumberSymbolInd] == ',' || levelsStr[currNumberSymbolInd] == '}') {
                                string indStr = levelsStr.Substring(numberStartInd, currNumberSymbolInd - numberStartInd);
                                currLevelData.Index = int.Parse(indStr);
                                break;
                            }
                        }
                    }
                    DBGEndSample();
                }
                DBGEndSample();
            }

            DBGEndSample();

        }

        // The provider receives the whole text plus the recorded spans rather than parsed level
        // objects.
        GameSession.SetMatch3Levels(new Match3LevelsProvider(levelsStr, levels));
    }

    /// <summary>
    /// BOT_PLAY_ALL_LEVELS, or any type with no case, sets no next state here.
    /// </summary>
    private void SetNextFSMState() {
        switch (Constants.Instance.GameLoadType) {
            case GameLoadType.AUTOOPEN_ALL_M3_LEVELS:
                GameSession.FSM.SetState(new LevelLoaderState(GameSession, new CheatAutoOpenAllM3LevelsState(GameSession, null), "Match3Scene", false));
                break;
            case GameLoadType.BOT_PLAY_ALL_LEVELS:
                break;
            case GameLoadType.LEVEL_EDITOR:
                GameSession.FSM.SetState(new LevelLoaderState(GameSession, new LevelEditorState(GameSession), "LevelEditorScene", true));
                break;
            case GameLoadType.MATCH3_ONLY:
                GameSession.FSM.SetState(new CheatMatch3SelectLevelState(GameSession));
                break;
            case GameLoadType.NORMAL:
                // Set before the state change so the flag is already false whenever OnExit reads
                // it.
                _needToDestroyLoadingScreen = false;
                GameSession.FSM.SetState(new SceneLoaderState(GameSession, new TownSupreme(GameSession), "TownScene"));
                EventChainAggregator.FromWelcome(GameSession.EventChainManager.EventsChain, GameSession);
                break;
        }
    }

    /// <summary>
    /// Runs on leaving the state: sets up BGS and the in-app purchase manager on the session, then
    /// destroys the loading UI unless the normal path kept it.
    /// </summary>
    public override void OnExit() {
        GameSession.InitializeBGS();
        GameSession.SetInAppPurchaseGameManager();
        if (_needToDestroyLoadingScreen) {
            UiManager.Destroy<GameLoadingUI>();
        }
    }
}
