using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using Weldavo.Core.Extensions;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Events;
using Events.UIEvents;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using Newtonsoft.Json;
using UnityEngine;
using Utils;

public class PlayerProgressSynchronizer
{
    private readonly PlayerProgress playerProgress;
    private readonly GameData _gameData;

    private const int GAP = 10;
    private bool progress;
    private bool deepProgress;
    private long scheduled;
    private long lastSuccessfulSyncTime;
    private bool needNewSyncOnCurrentSyncComplete;

    private static Action playerProgressSyncedAction = () => { };
    private static Action playerProgressSyncFinishedAction = () => { };

    public PlayerProgressSynchronizer(PlayerProgress playerProgress, GameData gameData, Action onSynced)
    {
        this.playerProgress = playerProgress;
        _gameData = gameData;

        playerProgressSyncedAction = onSynced;
    }

    public static void AddSyncFinishedListener(Action listener)
    {
        playerProgressSyncFinishedAction += listener;
    }

    public static void RemoveSyncFinishedListener(Action listener)
    {
        playerProgressSyncFinishedAction -= listener;
    }

    public void OnSyncDataChanged()
    {
        if (deepProgress) needNewSyncOnCurrentSyncComplete = true;
        else StartLoading();
    }

    public void StartLoading()
    {
        Log(" - pre-start");

        if (string.IsNullOrEmpty(playerProgress.facebookID))
        {
            FinishSync();
            return;
        }

        if (progress) return;

        progress = true;
        scheduled = 0;
        Sync();
    }

    private void Sync()
    {
        if (string.IsNullOrEmpty(playerProgress.facebookID) || deepProgress)
        {
            progress = false;
            Log(" - busy");
            return;
        }

        Log(" - start");
        Log("pre sync state\n" + JsonHelper.SerializeToString(playerProgress));

        deepProgress = true;
        var syncModel = new PlayerProgressSyncModel(playerProgress);
        var data = JsonHelper.SerializeToString(syncModel);
        Log("pre sync state sync model\n" + JsonHelper.SerializeToString(playerProgress));

        var dict = new Dictionary<string, string>
        {
            { "userId", playerProgress.facebookID },
            { "data", data },
            { "syncIndex", playerProgress.syncIndex.ToString() },
            { "from", playerProgress.UserID },
            {
                "sgn", CalculateMD5Hash(playerProgress.facebookID + data + playerProgress.syncIndex + "sytarex")
            },
            {
                "mobileClientVersion", playerProgress.CurrentClientVersion
                    .ToString()
            },
            {
                "platform", "MOB"
            },
            {
                "hasLevelSelector", "true"
            },
            {
                "debug", "true"
            }
        };

        Log(" - out: " + data);
        Log("sync data send\n" + JsonHelper.SerializeToString(dict));

        GameServer.Instance.SyncAndLoadPlayerProfile(dict, OnPlayerProgressLoaded, OnPlayerProgressFailed);
    }

    private void OnPlayerProgressFailed(ServerErrorResponce info)
    {
        deepProgress = false;
        progress = false;
        needNewSyncOnCurrentSyncComplete = false;

        Debug.LogError("PlayerProgress sync failed with error: " + info.Error);

        FinishSync();
    }

    private void OnPlayerProgressLoaded(ServerResponce response)
    {
        if (needNewSyncOnCurrentSyncComplete)
        {
            needNewSyncOnCurrentSyncComplete = false;

            progress = deepProgress = false;
            StartLoading();
            return;
        }

        Log(" - in: " + response);

        var prVal = response.ToObject<PlayerProgressSyncModel>();

        if (playerProgress.Match3ProgressState == null)
        {
            playerProgress.InitMatch3ProgressState();
            playerProgress.SetCurrentLevel(playerProgress.currentLevelIndex);
        }

        bool updateProgressView = false;

        if (prVal.match3Progress == null)
        {
            if (playerProgress.Match3ProgressState.currentLevelIndex != prVal.CurrentLevel)
            {
                playerProgress.levelUnlockedVersion = -1;
                playerProgress.levelStartedTime = -1;
                playerProgress.levelPaymentsStarted = false;
            }

            if (prVal.currentLevelIndex > playerProgress.Match3ProgressState.currentLevelIndex)
            {
                updateProgressView = true;
            }

            playerProgress.SetCurrentLevel(prVal.CurrentLevel);
        }
        else
        {
            if (playerProgress.Match3ProgressState.currentLevelIndex != prVal.CurrentLevel)
            {
                playerProgress.levelUnlockedVersion = -1;
                playerProgress.levelStartedTime = -1;
                playerProgress.levelPaymentsStarted = false;
            }

            if (prVal.match3Progress.currentLevelIndex > playerProgress.Match3ProgressState.currentLevelIndex ||
                prVal.currentLevelIndex > playerProgress.Match3ProgressState.currentLevelIndex)
            {
                updateProgressView = true;
            }

            playerProgress.Match3ProgressState = prVal.match3Progress;

            if (prVal.currentLevelIndex > playerProgress.Match3ProgressState.currentLevelIndex)
            {
                playerProgress.SetCurrentLevel(prVal.currentLevelIndex);
            }
        }

        if (updateProgressView)
        {
            var data = new SynchroEvent("SynchroEvent.REFRESH");
            UIEventManager.OnEvent(data);
        }

        if (prVal.profile != null)
        {
            playerProgress.Profile.AvatarID = prVal.profile.AvatarID;
            playerProgress.Profile.Nickname = prVal.profile.Nickname;
            playerProgress.Profile.Facebook = prVal.profile.Facebook;
        }

        playerProgress.difficultyPoint = prVal.difficultyPoint;
        playerProgress.lastStoryLevelFailCount = prVal.lastStoryLevelFailCount;
        playerProgress.inactivityBoostUsedCount = prVal.inactivityBoostUsedCount;
        playerProgress.storyLevelMovesAdjustment = prVal.storyLevelMovesAdjustment;

        if (prVal.stories != null) SynchronizeStories(prVal.stories);
        if (prVal.cryptex != null) SynchronizeCryptex(prVal.cryptex);
        if (prVal.puzzles != null) SynchronizePuzzles(prVal.puzzles);
        if (prVal.expeditions != null) SynchronizeExpeditions(prVal.expeditions);

        playerProgress.InitStartBoosters(_gameData, true);

        playerProgress.syncIndex++;
        lastSuccessfulSyncTime = TimeMachine.NowUnixSeconds(true);

        progress = false;
        deepProgress = false;

        Log("state after sync\n" + JsonHelper.SerializeToString(playerProgress));

        playerProgress.SavePlayerProgress();

        playerProgressSyncedAction.CallSafe();

        FinishSync();
    }

    private void SynchronizeStories(LoadableContent.Story.PlayerProgress.StoriesState state)
    {
        foreach (var story in state.GetList())
        {
            var item = playerProgress.StoriesState.Find(story.Id);
            if (item == null)
            {
                item = new StoryStateData(story.Id);
                playerProgress.StoriesState.Add(item);
            }

            item.completed = story.completed;
            item.rewardsCount = story.rewardsCount;
            item.levelsComplete = story.levelsComplete;
            item.tutorialCompleted = story.tutorialCompleted;
            item.sceneTutorialCompeted = story.sceneTutorialCompeted;
        }
    }

    private void SynchronizeCryptex(LoadableContent.Cryptex.CryptexState cryptex)
    {
        foreach (var state in cryptex.States)
        {
            var item = playerProgress.CryptexState.Get(state.Id);
            if (item == null)
            {
                item = new LoadableContent.Cryptex.CryptexStateData(state.Id);
                playerProgress.CryptexState.Add(item);
            }

            item.points = state.points;
            item.completed = state.completed;
            item.takenCount = state.takenCount;
        }
        playerProgress.CryptexState.TutorialCompleteState = cryptex.TutorialCompleteState;
    }

    private void SynchronizeExpeditions(PlayerProgressSyncModel.ExpeditionsSyncModel expeditions)
    {
        foreach (var state in expeditions.States)
        {
            var item = playerProgress.ExpeditionState.Find(state.Id);
            if (item == null)
            {
                item = new ExpeditionData(state.Id);
                playerProgress.ExpeditionState.Add(item);
            }

            if (item.LevelsComplete != state.LevelsComplete)
            {
                item.LevelsComplete = state.LevelsComplete;

                var stars = state.LevelsComplete;
                var resourceValue = item.Resources.FirstOrDefault(a => a.Id == ExpeditionResource.Stars);
                if (resourceValue == null)
                {
                    resourceValue = new ResourceValue(ExpeditionResource.Stars, 0);
                    item.Resources.Add(resourceValue);
                }

                var givenStars = item.SpentStars + resourceValue.Value - 1;

                if (givenStars < stars)
                {
                    var diff = stars - givenStars;

                    resourceValue.Add(diff);

                    UIEventManager.OnEvent(new ItemCountChangedEvent(
                        ExpeditionResource.Stars.ToString(),
                        diff,
                        resourceValue.GetCount(),
                        0,
                        "synchro"
                    ));
                }
            }
        }
    }

    private void SynchronizePuzzles(LoadableContent.Puzzle.Logic.PlayerProgress.PuzzleState state)
    {
        foreach (var st in state.States)
        {
            var item = playerProgress.PuzzleState.Find(st.Id);
            if (item == null)
            {
                item = new LoadableContent.Puzzle.Logic.PuzzleStateData(st.Id);
                playerProgress.PuzzleState.Add(item);
            }

            item.Points = st.Points;
            item.completed = st.completed;
            item.Rewards = st.Rewards;
            item.PartsToCompleteCurrent = st.PartsToCompleteCurrent;
            item.Data = st.Data;
            item.TutorialCompleted = st.TutorialCompleted;
        }
    }

    private void FinishSync()
    {
        playerProgressSyncFinishedAction.CallSafe();
    }

    public string CalculateMD5Hash(string input)
    {
        var md5 = System.Security.Cryptography.MD5.Create();
        var inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        var hash = md5.ComputeHash(inputBytes);
        var sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }

    private void Log(string message)
    {
    }
}
