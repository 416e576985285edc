using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Cryptex;
using LoadableContent.Expeditions;
using LoadableContent.Puzzle.Logic;
using LoadableContent.Puzzle.Logic.PlayerProgress;
using LoadableContent.Story.PlayerProgress;
using UnityEngine;

public class PlayerProgressSyncModel
{
    public int currentLevelIndex;
    public int lastLevelIndexInBalanceWin;
    public ProfileState profile;
    public StoriesState stories;
    public List<StoriesSyncModel> specialEventsData;
    public CryptexState cryptex;
    public PuzzleState puzzles;
    public ExpeditionsSyncModel expeditions;
    public Welrafen.MCMU.PP.Match3ProgressState match3Progress;
    public bool hasFirstPayment;
    public int difficultyPoint;
    public int lastStoryLevelFailCount;
    public int inactivityBoostUsedCount;
    public int storyLevelMovesAdjustment;
    public string log;

    public int CurrentLevel
    {
        get
        {
            if (match3Progress == null)
            {
                return currentLevelIndex;
            }
            else
            {
                return Mathf.Max(match3Progress.currentLevelIndex, currentLevelIndex);
            }
        }
    }

    public PlayerProgressSyncModel()
    {
    }

    public PlayerProgressSyncModel(PlayerProgress progress)
    {
        hasFirstPayment = progress.hasFirstPayment;
        difficultyPoint = progress.difficultyPoint;
        lastStoryLevelFailCount = progress.lastStoryLevelFailCount;
        inactivityBoostUsedCount = progress.inactivityBoostUsedCount;
        storyLevelMovesAdjustment = progress.storyLevelMovesAdjustment;

        profile = progress.Profile;
        stories = progress.StoriesState;
        cryptex = progress.CryptexState;
        puzzles = progress.PuzzleState;

        expeditions = new ExpeditionsSyncModel
        {
            States = progress.ExpeditionState.GetList().Select(
                state => new ExpeditionSyncModel
                {
                    Id = state.Id,
                    LevelsComplete = state.LevelsComplete
                }).ToList()
        };

        if (profile != null && profile.Nickname != null && profile.Nickname.Length > 50)
        {
            profile.Nickname = profile.Nickname.Substring(0, 50);
        }

        if (progress.Match3ProgressState != null)
        {
            lastLevelIndexInBalanceWin = progress.Match3ProgressState.currentLevelIndex - 1;
            match3Progress = progress.Match3ProgressState;
        }
        else
        {
            lastLevelIndexInBalanceWin = progress.currentLevelIndex;
        }
    }

    [Serializable]
    public class ExpeditionsSyncModel
    {
        public List<ExpeditionSyncModel> States;
    }

    [Serializable]
    public class ExpeditionSyncModel
    {
        public string Id;
        public int LevelsComplete;
    }
}
