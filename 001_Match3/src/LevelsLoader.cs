/*
 * Base loader that turns a local match-3 levels text into a Match3LevelsProvider. After the
 * download step, Init runs the subclass's OnInit, saves any downloaded text with its completion
 * time, then reads the file at _localLevelsPath. It splits that text with ParseLevels and passes
 * the result, with the subclass's context type, to OnLevelsParsed. The first OnUpdate after Init
 * calls OnLevelsLoaded once and sets IsLoaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public abstract class LevelsLoader : DataLoader
{
    protected string _localLevelsPath;

    private bool _inited;

    protected override void DoOnPostDownload()
    {
        base.DoOnPostDownload();
        Init();
    }

    protected LevelsLoader(GameSession gameSession) : base(gameSession) 
    {
        // Cleared here so Init saves only text that was set during the download.
        downloadedString = null;
    }

    protected abstract void OnInit();

    protected abstract void OnLevelsLoaded();

    protected abstract void OnLevelsParsed(Match3LevelsProvider data, bool isDownloadComplete);

    protected virtual void Init()
    {
        OnInit();

        if (downloadedString != null)
        {
            Debug.LogError("Downloaded levels saved");
            SaveFileToLocal(downloadedString, downloadCompleteTime);
        }

        InitLoadAllLevels(true);

        _inited = true;
    }

    public override void OnUpdate()
    {
        if (IsLoaded || !_inited)
        {
            return;
        }

        OnLevelsLoaded();
        IsLoaded = true;
    }

    /// <summary>
    /// A missing file only logs and returns without calling OnLevelsParsed, so no levels are handed
    /// on. OnUpdate still marks the loader loaded.
    /// </summary>
    protected void InitLoadAllLevels(bool isDownloadComplete)
    {
        if (!File.Exists(_localLevelsPath))
        {
            Debug.Log("Local levels not exists: '" + _localLevelsPath + "'");
            return;
        }

        string text = File.ReadAllText(_localLevelsPath);
        List<UnparsedMatch3LevelData> levels = ParseLevels(text);
        OnLevelsParsed(new Match3LevelsProvider(text, levels, Match3ContextType), isDownloadComplete);
    }

    protected abstract Match3.Match3ContextType Match3ContextType { get; }

    /// <summary>
    /// Records the start offset and length of each object nested one brace inside the first '{',
    /// and reads its index value without a full JSON parse. Example: for
    /// {"levels":[{"index":3,"moves":20}]} the '[' is ignored. The inner object starts at offset 11
    /// with length 22, and the text after index": up to the comma gives Index 3.
    /// </summary>
    public static List<UnparsedMatch3LevelData> ParseLevels(string text)
    {
        int bracketCount = 0;
        List<UnparsedMatch3LevelData> ret = new List<UnparsedMatch3LevelData>();

        UnparsedMatch3LevelData levelData = new UnparsedMatch3LevelData();
        string target = "index\":";
        int targetLength = target.Length;
        int currentIndex = -1;

        bool started = false;

        for (int i = 0; i < text.Length; i++)
        {
            if (!started)
            {
                if (text[i] == '{')
                {
                    started = true;
                }

                continue;
            }

            if (text[i] == '{')
            {
                if (bracketCount == 0)
                {
                    levelData.str_ind_start = i;
                }
                bracketCount++;
                continue;
            }
            if (text[i] == '}')
            {
                bracketCount--;
                if (bracketCount == 0)
                {
                    levelData.str_length = i - levelData.str_ind_start + 1;
                    ret.Add(levelData);
                    levelData = new UnparsedMatch3LevelData();
                }
                continue;
            }


            // Matching of the index key starts at an 'i' only while the current level's Index
            // equals -1. Any mismatched character resets the match.
            if (levelData.Index == -1 && currentIndex == -1 && text[i] == 'i')
            {
                currentIndex = 0;
            }

            if (currentIndex != -1)
            {
                if (text[i] == target[currentIndex])
                {
                    currentIndex++;
                }
                else
                {
                    currentIndex = -1;
                    continue;
                }

                if (currentIndex == targetLength)
                {
                    currentIndex = -1;
                    int ind = i + 1;

                    // Looks at most 15 characters past the colon for a ',' or '}' and hands the
                    // text between to int.Parse.
                    for (int j = 0; j < 15; j++)
                    {
                        int index2 = ind + j;
                        if (text[index2] == ',' || text[index2] == '}')
                        {
                            string levelIndex = text.Substring(ind, index2 - ind);
                            levelData.Index = int.Parse(levelIndex);

                            break;
                        }
                    }
                }
            }
        }

        return ret;
    }
}
