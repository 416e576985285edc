using System.Collections.Generic;
using Events.UIEvents;
using Match3;
using Utils;
using Xunit;

public class ProgressTests : SessionTest
{
    [Fact]
    public void SpendingTakesFreeItemsFirstAndReportsTheNewCount()
    {
        UIEventManager.Dispose();
        var changes = new List<ItemCountChangedEvent>();
        UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(ItemCountChangedEvent), e => changes.Add((ItemCountChangedEvent)e)));
        var items = new ItemsState();

        items.SetDelta("trickHummer", 2, 3, "shop");
        Assert.Equal(5, items.GetItemCount("trickHummer"));
        Assert.Equal(2, items.GetItemCount("trickHummer", false));

        items.SetDelta("trickHummer", 0, -4, "level");
        Assert.Equal(0, items.GetFreeItemCount("trickHummer"));
        Assert.Equal(1, items.GetItemCount("trickHummer"));

        items.SetDelta("trickHummer", -5, 0, "level");
        Assert.Equal(0, items.GetItemCount("trickHummer"));
        Assert.Equal(new[] { 2, 1, 0 }, changes.ConvertAll(c => c.Count));
        UIEventManager.Dispose();
    }

    [Fact]
    public void RubiesAreNeverGivenFree()
    {
        var items = new ItemsState();

        items.SetDelta(Utils.Constants.Items.Ruby, 0, 10);

        Assert.Equal(10, items.GetItemCount(Utils.Constants.Items.Ruby, false));
        Assert.Equal(0, items.GetFreeItemCount(Utils.Constants.Items.Ruby));
    }

    [Fact]
    public void ASagaWinOpensTheNextLevelAndSavesItAndAStoryWinLeavesTheSagaLevel()
    {
        var session = NewSession();
        var won = new Match3GameStatistics(0, 1) { GameResultState = Match3GameResult.PlayerWin };

        session.CommandProcessor.Execute(new FinishMatch3Command(won, new Match3ContextBase(session, null, Match3ContextType.Saga), false, false));
        Assert.Equal(1, session.PlayerProgress.Match3ProgressState.currentLevelIndex);
        var saved = PlayerProgress.Deserialize(FileStorageUtils.LoadTextFile(Constants.PlayerProgressPath).Decrypt());
        Assert.Equal(1, saved.Match3ProgressState.currentLevelIndex);

        session.CommandProcessor.Execute(new FinishMatch3Command(won, new Match3ContextBase(session, null, Match3ContextType.Story), false, false));
        Assert.Equal(1, session.PlayerProgress.Match3ProgressState.currentLevelIndex);
    }

    [Fact]
    public void AnAppSessionCountsForTheOffersOnlyOnceItHasLastedTheMinimum()
    {
        var tracker = NewSession().SessionTracker;
        var before = tracker.GetSessionsInPeriodWithMinDuration(14 * 24 * 60 * 60, 120);

        UIEventManager.OnEvent(new ApplicationEvent("ApplicationEvent.Start"));
        Assert.Equal(before, tracker.GetSessionsInPeriodWithMinDuration(14 * 24 * 60 * 60, 120));
        TimeMachine.Timelapse = 200;
        Assert.Equal(before + 1, tracker.GetSessionsInPeriodWithMinDuration(14 * 24 * 60 * 60, 120));
    }
}
