using System.IO;
using Events.UIEvents;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Story;
using LoadableContent.Tournament;
using UnityEngine;
using Utils;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Xunit;
using ManifestEntry = LoadableContent.Core.Manifest.Entries.ManifestEntry;

public class LiveEventTests : SessionTest
{
    [Fact]
    public void AStoryFromTheManifestHasItsLevelsOnceLoadedMakesItsLevelsContextAndItsProgressReadsBack()
    {
        var session = NewSession();
        session.InitManifestManager();
        var (resources, persistent) = (Resources.Root, Application.persistentDataPath);
        // one folder as the persistent data (the catalog and the levels file the loaders read) and the content's assets
        var root = Directory.CreateTempSubdirectory().FullName;
        var local = Directory.CreateDirectory(Path.Combine(root, "special_events_data/detective")).FullName;
        File.Copy(Path.Combine(resources, "SYTAREXLevels_Nina.txt"), Path.Combine(local, "levels"));
        File.WriteAllText(Path.Combine(local, "catalog.json"), "{}");
        File.WriteAllText(Path.Combine(root, "detective"), "");
        File.WriteAllText(Path.Combine(root, "detectiveAtlas"), "");
        var configs = Directory.CreateDirectory(Path.Combine(root, "Assets/Events/Stories/detective/Configs")).FullName;
        File.WriteAllText(Path.Combine(configs, "StoriesConfig.asset.json"), "{ m_Script: 'UI.Stories.StoryConfig' }");
        Resources.Root = Application.persistentDataPath = root;
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            session.ManifestManager.Manifest.Add(new EntrySE { _campaignId = "story_1", _templateId = "detective", _type = LCConst.SE,
                _distribution = ManifestEntry.FIXED, _till = TimeMachine.NowUnixSeconds(true) + 3600 });
            UIEventManager.OnEvent(new ManifestEvent("ManifestEvent.UPDATE"));
            EngineLoop.RunFor(1);

            var story = session.ContentManager.GetModel<StoryModel>();
            Assert.Equal(2, story.Match3LevelsProvider.GetAllLevels().Count);
            var context = session.Match3ContextKeeper.CreateContext(Match3.Match3ContextType.Story);
            Assert.Same(story.Match3LevelsProvider.GetLevel(0), context.LevelStructure);
            session.PlayerProgress.SavePlayerProgress();
            var saved = PlayerProgress.Deserialize(File.ReadAllText(Constants.PlayerProgressPath).Decrypt());
            Assert.IsType<StoryStateData>(saved.GetLCData(LCConst.SE, "story_1"));
        }
        finally
        {
            (Resources.Root, Application.persistentDataPath) = (resources, persistent);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void TournamentStateKeepsOneRecordPerTournamentAndListsOnlyUnfinishedOnes()
    {
        var state = new TournamentsState();
        var running = new TOStateData("to_spring", new DistributionData(ManifestEntry.FIXED, 2000000000, 0));
        var ended = new TOStateData("to_winter", new DistributionData(ManifestEntry.FIXED, 1000, 0));

        state.Add(running);
        state.Add(ended);
        state.Add(new TOStateData("to_spring"));
        ended.Finish(OfferFinishReason.Expired);

        Assert.Equal(2, state.GetList().Count);
        Assert.Same(running, state.Find("to_spring"));
        Assert.Equal(new[] { running }, state.GetActiveList());
        Assert.Null(state.FindActive("to_winter"));
    }

    [Fact]
    public void ContentExpiresAtItsDateAfterItsDurationOrNever()
    {
        Assert.Equal(1000, new TOStateData("a", new DistributionData(ManifestEntry.FIXED, 1000, 0)).GetExpireTime());
        Assert.Equal(long.MaxValue, new TOStateData("b", new DistributionData(ManifestEntry.PERMANENT, 0, 0)).GetExpireTime());
        var floating = new TOStateData("c", new DistributionData(ManifestEntry.FLOAT, 0, 3600)) { StartedSec = 500 };
        Assert.Equal(4100, floating.GetExpireTime());
    }
}
