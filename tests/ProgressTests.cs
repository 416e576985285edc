using System.Collections.Generic;
using Events.UIEvents;
using Xunit;

public class ProgressTests : EngineTest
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
}
