using LoadableContent.Tournament;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Xunit;
using ManifestEntry = LoadableContent.Core.Manifest.Entries.ManifestEntry;

public class LiveEventTests
{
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
