using System.Collections.Generic;
using System.Linq;
using Town.Management;
using UnityEngine;
using Weldavo.Core.Singleton;
using Welrafen.MCMU.PP;

public class Match3LevelsProvider {
    private readonly Dictionary<int, Match3LevelData> Levels;
    private readonly Dictionary<int, UnparsedMatch3LevelData> UnparsedLevels;
    private readonly string LevelsStr;
    private readonly Match3.Match3ContextType ContextType;

    public Match3LevelsProvider(List<Match3LevelData> levels) {
        Levels = new Dictionary<int, Match3LevelData>();
        UnparsedLevels = new Dictionary<int, UnparsedMatch3LevelData>();
        foreach (var level in levels) {
            Levels.Add(level.Id, level);
        }
    }

    public Match3LevelsProvider(string levelsStr, List<UnparsedMatch3LevelData> levels, Match3.Match3ContextType contextType = Match3.Match3ContextType.Saga) {
        Levels = new Dictionary<int, Match3LevelData>();
        LevelsStr = levelsStr;
        ContextType = contextType;
        UnparsedLevels = new Dictionary<int, UnparsedMatch3LevelData>();
        foreach (var level in levels) {
            UnparsedLevels.Add(level.Index, level);
        }
    }

    public ILevelStructure GetLevel(int ind) {
        if (!Levels.ContainsKey(ind)) {
            if (!UnparsedLevels.TryGetValue(ind, out var unparsedData))
                return null;
            var level = JsonUtility.FromJson<Match3Level>(LevelsStr.Substring(unparsedData.str_ind_start, unparsedData.str_length));
            var levelData = new Match3LevelData(level);
            levelData.GetLevelStructure().SetContextType(ContextType);
            Levels.Add(ind, levelData);
        }

        return Levels[ind].GetLevelStructure();
    }

    // уровень, на котором стоит игрок: в сюжете по номеру, после сюжета — уровень круга повтора
    public ILevelStructure GetLevel(Match3ProgressState progress) {
        if (progress.currentSagaLevelIndex < GetLevelsCount())
            return GetLevel(progress.currentSagaLevelIndex);
        ILevelStructure level = GetLevel(GetLoopStartIndex() + progress.currentLoopLevelIndex);
        level?.SetLoopIndex(progress.currentLoopIndex);
        return level;
    }

    public List<Match3LevelData> GetAllLevels() {
        foreach (int ind in UnparsedLevels.Keys.ToList()) {
            GetLevel(ind);
        }
        return Levels.Values.OrderBy(l => l.Id).ToList();
    }

    public int GetLevelsCount() {
        return Levels.Keys.Union(UnparsedLevels.Keys).Count();
    }

    // круг повтора — уровни с первого уровня мира, с которого начинается круг миров, до конца
    public int GetLoopLevelsCount() {
        return Mathf.Max(1, GetLevelsCount() - GetLoopStartIndex());
    }

    private int GetLoopStartIndex() {
        var mapping = SOSingleton<WorldsMapping>.Instance;
        int start = mapping != null && mapping.Worlds.Count > 0 ? mapping.GetFirstLevelIndexOfWorld(mapping.LoopStartWorld) : 0;
        return Mathf.Clamp(start, 0, Mathf.Max(0, GetLevelsCount() - 1));
    }
}
