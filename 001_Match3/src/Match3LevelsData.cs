using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Match3LevelsData {
    private readonly Dictionary<int, Match3LevelData> Levels;
    private readonly Dictionary<int, UnparsedMatch3LevelData> UnparsedLevels;
    private readonly string LevelsStr;

    public Match3LevelsData(List<Match3LevelData> levels) {
        Levels = new Dictionary<int, Match3LevelData>();
        foreach (var level in levels) {
            Levels.Add(level.Id, level);
        }
    }

    public Match3LevelsData(string levelsStr, List<UnparsedMatch3LevelData> levels) {
        Levels = new Dictionary<int, Match3LevelData>();
        LevelsStr = levelsStr;
        UnparsedLevels = new Dictionary<int, UnparsedMatch3LevelData>();
        foreach (var level in levels) {
            UnparsedLevels.Add(level.Index, level);
        }
    }

    public Match3LevelData GetLevel(int ind) {
        if (!Levels.ContainsKey(ind)) {
            var unparsedData = UnparsedLevels[ind];
            var level = JsonUtility.FromJson<Match3Level>(LevelsStr.Substring(unparsedData.str_ind_start, unparsedData.str_length));
            var levelData = new Match3LevelData(level);
            Levels.Add(ind, levelData);
        }

        return Levels[ind];
    }

    public List<Match3LevelData> GetAllLevels() {
        return Levels.Values.ToList();
    }

    public int GetLevelsCount() {
        return Levels.Count;
    }
}
