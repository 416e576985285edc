using System.Collections.Generic;
using LoadableContent.Cryptex;
using LoadableContent.Core.Manifest.Entries;
using Match3;
using UnityEngine;
using Utils;
using UI.Widgets.FortuneWheel;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.FortuneWheel;
using Xunit;

public class MetaTests : SessionTest
{
    const string Wheel = @"{
        FortuneWheelSettings: [ { Id: 'MinLvl', Value: '3' } ],
        FortuneWheelTemplates: [ { Id: 'rubies', Rewards: 'Item=ruby=5' }, { Id: 'hammer', Rewards: 'Item=trickHummer=1' } ],
        FortuneWheelScenariosTemplates: [ { Id: 'Tutorial', Day1: 'rubies' }, { Id: 'week', Day1: 'hammer', Day2: 'rubies' } ]
    }";

    [Fact]
    public void TheWheelSpinsOnceADayFromItsLevelAndGivesTheRewardOfItsScenariosDay()
    {
        var session = NewSession(Wheel);
        var progress = session.PlayerProgress;
        progress.Match3ProgressState.currentLevelIndex = 2;
        Assert.Equal(FortuneWheelStateEnum.Inactive, FortuneWheelManager.GetState(session));

        progress.Match3ProgressState.currentLevelIndex = 3;
        Assert.Equal(FortuneWheelStateEnum.Active, FortuneWheelManager.GetState(session));
        progress.FortuneWheelState.CurrentScenario = "spring"; // a saved scenario the game data no longer has: the tutorial's is used
        session.CommandProcessor.Execute(new SetFortuneWheelUsedCommand());
        Assert.Equal(15, progress.Items.GetItemCount("ruby"));
        Assert.Equal(FortuneWheelStateEnum.Inactive, FortuneWheelManager.GetState(session));

        TimeMachine.Timelapse = 24 * 3600;
        Assert.Equal(FortuneWheelStateEnum.Active, FortuneWheelManager.GetState(session));
        session.CommandProcessor.Execute(new SetFortuneWheelUsedCommand());
        Assert.Equal(2, progress.Items.GetItemCount("trickHummer"));
        Assert.Equal(2, progress.FortuneWheelState.DayInARow);
    }

    [Fact]
    public void CryptexWinsUnlockItsRewardsInTurnAndTakingTheLastCompletesIt()
    {
        var session = NewSession();
        session.InitManifestManager();
        var data = new CryptexStateData("cryptex_1");
        session.CommandProcessor.Execute(new LCSpawn("cryptex_offer", data));
        var config = ScriptableObject.CreateInstance<CryptexConfig>();
        config.Rewards = new List<RewardConfig> { new RewardConfig { Points = 1 }, new RewardConfig { Points = 3 } };
        var model = new CryptexModel(session, data, new ManifestEntry { _type = "cryptex_offer" });
        model.Initialize(config);
        var level = new Match3ContextBase(session, (Match3LevelStructure)session.Match3LevelsProvider.GetLevel(0), Match3ContextType.Saga);

        Assert.Null(model.UntakenReward);
        model.OnLevelWin(level);
        Assert.Same(config.Rewards[0], model.UntakenReward);
        model.Take();
        model.OnLevelWin(level);
        Assert.Null(model.UntakenReward);
        model.OnLevelWin(level);
        Assert.Same(config.Rewards[1], model.UntakenReward);
        model.Take();

        Assert.True(model.Completed);
        Assert.Null(session.PlayerProgress.CryptexState.FindActive("cryptex_1"));
    }

    [Fact]
    public void ALevelStartsOnlyWithALifeAndSpendsItAndLivesComeBackWithTimeAndOnAWin()
    {
        var session = NewSession();
        var lives = session.PlayerProgress.LivesState;
        var saga = new Match3ContextBase(session, null, Match3ContextType.Saga);
        var start = new StartMatch3Command(session, new List<StartBooster>(), saga);
        lives.Remove(Constants.MaxLives);
        Assert.False(start.CheckFast(session.GameData, session.PlayerProgress));

        TimeMachine.Timelapse = Constants.SecondsForRefillOneLife;
        Assert.Equal(1, lives.GetCurrentLives());
        Assert.True(start.CheckFast(session.GameData, session.PlayerProgress));

        session.CommandProcessor.Execute(start);
        Assert.Equal(0, lives.GetCurrentLives());

        var won = new Match3GameStatistics(0, 1) { GameResultState = Match3GameResult.PlayerWin };
        session.CommandProcessor.Execute(new FinishMatch3Command(won, saga, false, false));
        Assert.Equal(1, lives.GetCurrentLives());
    }

    [Fact]
    public void LivesAboveTheMaximumAreSpentFirstAndInfiniteLivesAreNotSpentUntilTheyRunOut()
    {
        var session = NewSession();
        var lives = session.PlayerProgress.LivesState;
        RewardHelper.ApplyReward(session.PlayerProgress, session, new Reward(RewardType.Life, null, 2));
        lives.RemoveOneLife();
        Assert.Equal(Constants.MaxLives + 1, lives.GetCurrentLives());
        Assert.Equal(-1, lives.GetTicksLeftToNextLife());

        RewardHelper.ApplyReward(session.PlayerProgress, session, new Reward(RewardType.InfiniteLives, null, 600));
        lives.Remove(3);

        TimeMachine.Timelapse = 601;
        Assert.Equal(Constants.MaxLives + 1, lives.GetCurrentLives());
    }
}
