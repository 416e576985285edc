using System.Collections.Generic;
using System.Linq;
using Events.UIEvents;
using GameEvents.Puzzle.Logic;
using LoadableContent.Confectum;
using LoadableContent.Core;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.MagicPouch;
using LoadableContent.Puzzle.Logic;
using LoadableContent.Story;
using LoadableContent.Tournament;
using Match3;
using SelfOrderableEventChain;
using SelfOrderableEventChain.Chain;
using SelfOrderableEventChain.Entries;
using UI.Stories;
using UnityEngine;
using Utils;
using Welrafen.MCMU.GD;
using Xunit;
using PuzzleModel = LoadableContent.Puzzle.Logic.PuzzleModel;

public class LiveEventJobsTests : SessionTest
{
    static readonly string LockedBoosters = "{ StartBoostersTemplates: [" + string.Join(",", new[] { "BombAndCross", "Rainbow", "RainbowAndBlast" }
        .Select(b => $"{{ Id: '{b}', BoosterId: '{b}', RequiresLevel: 100, ItemId: 'ruby', ShopOffer: 'hammers', Description: 'd' }}")) + "] }";

    /// The content's data spawned, its model created and given its config as the content manager does.
    static T Spawn<T>(GameSession session, string type, LCData data, LCConfig config = null, ManifestEntry entry = null) where T : LCModel
    {
        session.CommandProcessor.Execute(new LCSpawn(type, data));
        var model = (T)System.Activator.CreateInstance(LCConst.MODELS[type], session, data, entry ?? new ManifestEntry { _type = type });
        model.Initialize(config);
        return model;
    }

    static Match3ContextBase Level(GameSession session, int index, Match3ContextType type = Match3ContextType.Saga)
    {
        return new Match3ContextBase(session, new Match3LevelData(new Match3Level { index = index }).GetLevelStructure(), type);
    }

    [Fact]
    public void ConfectumWinsRaiseItsTierToTheTopAStartedLevelStakesItAndALossDropsIt()
    {
        var session = NewSession();
        var data = new ConfectumData("confectum_1", null);
        var model = Spawn<ConfectumModel>(session, LCConst.CF, data);
        var level = Level(session, 0);

        model.OnLevelStart(level);
        model.OnLevelWin(level);
        Assert.Equal(1, data.Tier);
        for (int i = 0; i < 3; i++) { model.OnLevelStart(level); model.OnLevelWin(level); }
        Assert.Equal(ConfectumData.MAX_TIER, data.Tier);

        model.OnLevelStart(level);
        Assert.Equal(0, data.Tier);
        model.OnLevelLoss(level);
        Assert.Equal(0, model.Tier);
    }

    static (GameSession, MagicPouchModel, List<LoadableContent.MagicPouch.RewardConfig>) Pouch(params int[] levels)
    {
        var session = NewSession();
        var config = ScriptableObject.CreateInstance<MagicPouchConfig>();
        config.Rewards = levels.Select(level => new LoadableContent.MagicPouch.RewardConfig { Level = level, Tiers = Enumerable.Range(0, 3)
            .Select(t => new Tier { Packs = Enumerable.Range(0, 2).Select(p => new Pack { Items = new List<Reward>() }).ToList() }).ToList() }).ToList();
        return (session, Spawn<MagicPouchModel>(session, LCConst.MP, new MagicPouchData("pouch_1"), config), config.Rewards);
    }

    [Fact]
    public void TheMagicPouchGivesTheRewardOfItsTierAfterAWinAndTakingItMovesToTheNextPack()
    {
        var (session, model, rewards) = Pouch(1);
        var level = Level(session, 0);

        model.OnLevelStart(level);
        model.OnLevelWin(level);
        Assert.Same(rewards[0].Tiers[0].Packs[0].Items, model.UntakenRewards);
        model.Reset();

        model.OnLevelStart(level);
        model.OnLevelStart(level);
        model.OnLevelWin(level);
        Assert.Same(rewards[0].Tiers[1].Packs[1].Items, model.UntakenRewards);
    }

    [Fact]
    public void TheMagicPouchInjectsItsEventsModuleIntoTheVictoryWindow()
    {
        var (_, model, _) = Pouch(1);

        var injection = model.GetInjection(new GameObject("victory").AddComponent<UI.VictoryUI.VictoryUI>());
        Assert.Equal("Assets/Events/MagicPouch/" + model.TemplateID + "/Prefabs/Inject/MagicPouchModule.prefab", injection.Path);
        Assert.Same(model, ((LoadableContent.MagicPouch.UI.MagicPouchModuleInjection)injection).Model); // as MagicPouchModule reads it
    }

    [Fact]
    public void AWinAfterThreeLossesEmptiesTheMagicPouchAndThePlayersLevelPicksItsRewards()
    {
        var (session, model, rewards) = Pouch(1, 10);
        var level = Level(session, 0);

        for (int i = 0; i < 4; i++) model.OnLevelStart(level);
        model.OnLevelWin(level);
        Assert.Null(model.UntakenRewards);
        Assert.Equal((0, 1), (model.Tier, model.Pack));

        session.PlayerProgress.Match3ProgressState.currentLevelIndex = 9;
        model.OnLevelStart(level);
        model.OnLevelWin(level);
        Assert.Same(rewards[1].Tiers[0].Packs[1].Items, model.UntakenRewards);
    }

    [Fact]
    public void PuzzleCoinsStartAtTheirInitialCountAndComeFromSagaWinsOnEachHousesFourthAndNinthLevels()
    {
        var session = NewSession();
        var config = ScriptableObject.CreateInstance<PuzzleConfig>();
        config.InitPointsCount = 3;
        var model = Spawn<PuzzleModel>(session, LCConst.PE, new PuzzleStateData("puzzle_1"), config);
        model.Start();

        foreach (var index in new[] { 3, 5, 8 }) model.OnLevelWin(Level(session, index));
        model.OnLevelWin(Level(session, 13, Match3ContextType.Story));

        Assert.Equal(3 + 2 + 6, model.Points);
    }

    [Fact]
    public void PuzzleRewardsOpenOnceEachAtThreeSevenAndTenPuzzlesAndTheTownCallsWhenTheCoinsCoverAPuzzle()
    {
        var session = NewSession();
        var config = ScriptableObject.CreateInstance<PuzzleConfig>();
        config.PriceMultiplier = 2;
        config.Reward = Enumerable.Range(0, 3).Select(i => new RewardsPack(new Reward[0])).ToList();
        var data = new PuzzleStateData("puzzle_1") { Points = 10, PartsToCompleteCurrent = 5 };
        var model = Spawn<PuzzleModel>(session, LCConst.PE, data, config);

        var given = new List<(int, RewardsPack)>();
        for (int completed = 1; completed <= 10; completed++)
        {
            data.GetOrInitCurrent(Enumerable.Range(1, 10).ToList()).Complete();
            var pack = model.GetActiveRewards();
            if (pack == null) continue;
            given.Add((completed, pack));
            model.CompleteCurrentReward();
        }
        Assert.Equal(new[] { (3, config.Reward[0]), (7, config.Reward[1]), (10, config.Reward[2]) }, given);

        Assert.False(model.CanShowReadyToComplete());
        model.CompleteTutorial();
        Assert.True(model.CanShowReadyToComplete());
        data.PartsToCompleteCurrent = 6;
        Assert.False(model.CanShowReadyToComplete());
    }

    [Fact]
    public void AStoryCountsItsOwnWinsAndAfterEnoughSagaWinsTheTownShowsItsInfoOnceAndItsTutorialToNonNewcomers()
    {
        var session = NewSession();
        var config = ScriptableObject.CreateInstance<StoryConfig>();
        config.SagaWinsCountToShowInfo = 2;
        var data = new StoryStateData("story_1");
        var model = Spawn<StoryModel>(session, LCConst.SE, data, config);

        model.OnLevelWin(Level(session, 0, Match3ContextType.Story));
        model.OnLevelWin(Level(session, 0));
        Assert.Equal(1, data.levelsComplete);

        var chain = new UnsortedChain();
        model.OnWinFromSaga();
        model.OnChainAggregate(EventChainAggregator.EventChainAggregateState.Town, chain);
        Assert.Empty(chain.List);

        session.PlayerProgress.Match3ProgressState.currentLevelIndex = 1;
        model.OnWinFromSaga();
        model.OnChainAggregate(EventChainAggregator.EventChainAggregateState.Town, chain);
        Assert.Equal(new[] { ChainEntryId.tutorial_STORIES_TOWN, ChainEntryId.popup_STORIES_INFO }, chain.List.Select(e => e.Id));
        Assert.Equal(0, data.SagaWinsCount);
    }

    [Fact]
    public void AStoryLevelChargeFromTheServerSetsTheLevelsTheStoryHasCompleted()
    {
        var session = NewSession();
        session.InitManifestManager();
        var data = new StoryStateData("story_1") { levelsComplete = 1 };
        var model = Spawn<StoryModel>(session, LCConst.SE, data, ScriptableObject.CreateInstance<StoryConfig>());
        model.SetLevels(new Match3LevelsProvider(new List<Match3LevelData>()), false); // as its levels' loader does
        typeof(ContentManager).GetMethod("OnContentLoadSuccess", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(session.ContentManager, new object[] { model });
        var charge = new Charger.Charge { id = "c1", consumables = new List<Charger.Consumable> { new Charger.Consumable { id = "level_story", value = 3 } } };
        typeof(Charger).GetField("charges", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(session.PlayerProgress.Charger, new Charger.ChargesContainer { charge });
        var loading = new GameObject("LevelLoadingUI"); // the town reloads behind the loading screen
        loading.AddComponent<GuiGraphicRaycaster>();
        new GameObject("windows").AddComponent<UI.WindowsContainer>().Prefabs.Add(loading.AddComponent<UI.LevelLoadingUI.LevelLoadingUI>());

        session.PlayerProgress.Charger.ClaimCharges(session);

        Assert.Equal(3, data.levelsComplete);
        Assert.IsType<LevelLoaderState>(session.FSM.State);
    }

    [Fact]
    public void AStoryInTheManifestGetsItsPlayersDataFromTheContentManagerAsTheOtherContentsDo()
    {
        var session = NewSession();
        session.InitManifestManager();
        session.ManifestManager.Manifest.Add(new EntrySE { _campaignId = "story_1", _templateId = "detective", _type = LCConst.SE,
            _distribution = ManifestEntry.FIXED, _till = TimeMachine.NowUnixSeconds(true) + 3600 });

        UIEventManager.OnEvent(new ManifestEvent("ManifestEvent.UPDATE"));

        Assert.IsType<StoryStateData>(session.PlayerProgress.GetLCData(LCConst.SE, "story_1"));
    }

    [Fact]
    public void TheAirBalloonFliesFromItsLevelOnceADayAndAWinGivesRubiesUnlimitedLivesAndATrick()
    {
        var session = NewSession(LockedBoosters);
        session.InitAirBalloon();
        var progress = session.PlayerProgress;
        var balloon = progress.AirBalloonState;
        progress.Match3ProgressState.currentLevelIndex = 29;
        Assert.False(balloon.IsActive(false));

        progress.Match3ProgressState.currentLevelIndex = 30;
        Assert.True(balloon.IsActive(false));
        var flight = new StartMatch3Command(session, new List<StartBooster>(), new Match3ContextBase(session, null, Match3ContextType.AirBalloon));
        session.CommandProcessor.Execute(flight);
        Assert.False(balloon.IsActive(false));

        balloon.OnWin();
        Assert.Equal(15, progress.Items.GetItemCount("ruby"));
        Assert.Equal(2, progress.Items.GetItemCount("trickHummer"));
        Assert.True(progress.LivesState.IsInfiniteLives());

        TimeMachine.Timelapse = 24 * 3600;
        Assert.True(balloon.IsActive(false));
    }

    [Fact]
    public void APremiumBalloonFliesBelowItsLevelAndAfterAPlayUntilItsDailyWin()
    {
        var session = NewSession(LockedBoosters);
        session.InitAirBalloon();
        var balloon = session.PlayerProgress.AirBalloonState;
        session.PlayerProgress.PremiumState.SetActive(true);

        balloon.OnStartLevel();
        Assert.True(balloon.IsActive(false));
        balloon.OnWin();
        Assert.False(balloon.IsActive(false));
    }

    [Fact]
    public void AWonLevelScoresTheTournamentsColourAndJoiningIsRefusedBelowItsInitialScore()
    {
        var session = NewSession();
        session.InitManifestManager();
        var config = ScriptableObject.CreateInstance<TournamentConfig>();
        config.Settings = new List<TournamentSettings> { new TournamentSettings { Type = TournamentType.ColorBlue, InitialScore = 3 } };
        var data = new TOStateData("to_1", new Welrafen.MCMU.Managers.Manifest.Entries.DistributionData(ManifestEntry.FIXED, 2000000000, 0));
        var model = Spawn<TournamentModel>(session, LCConst.TO, data, config, new EntryTO { _type = LCConst.TO, Mode = TournamentType.ColorBlue });
        // the content manager's step once a content has loaded: it starts the model and keeps it
        typeof(ContentManager).GetMethod("OnContentLoadSuccess", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(session.ContentManager, new object[] { model });
        void Win(params ChipColor[] destroyed)
        {
            var won = new Match3GameStatistics(0, 1);
            foreach (var colour in destroyed) Match3EventManager.OnEvent(new Match3Event_OnColorChipModelDestroyed(new ChipModelColor(null, colour)));
            won.Dispose();
            won.GameResultState = Match3GameResult.PlayerWin;
            session.CommandProcessor.Execute(new FinishMatch3Command(won, Level(session, 0), false, false));
        }
        var join = new JoinTOCommand("to_1", model.InitialScore, new List<Reward>());
        // a tournament with no dialogue in the game data: its tutorial marks the dialogue shown and shows the tournament
        session.Config = Resources.Load<Configs.ClientConfig>("ClientConfig");
        session.EventChainManager.EventsChain.Add(new TournamentTutorial(model));
        session.EventChainManager.ExecuteChain();
        Assert.True(model.TutorialComplete);

        Win(ChipColor.BLUE, ChipColor.RED, ChipColor.BLUE, ChipColor.GREEN);
        Assert.Equal(2, model.Score);
        session.CommandProcessor.TryExecute(join);
        Assert.False(model.InitRewardTaken);

        Win(ChipColor.BLUE);
        session.CommandProcessor.TryExecute(join);
        Assert.Equal(3, model.Score);
        Assert.True(model.InitRewardTaken);

        // a leaderboard whose player's index matches no entry: no place, so no result reward
        config.Rewards = new List<LoadableContent.Tournament.RewardConfig>();
        UIEventManager.OnEvent(new TOLeaderboardDownloaded("to_1", new TournamentData(1, 1) { JsonData = "{ leaderboard: [ { name: 'a', place: 1, score: 9 } ], index: 3 }" }));
        Assert.Equal(UI.Common.RewardModule.ChestType.None, model.GetRewardType());
    }
}
