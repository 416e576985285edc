using System.Collections.Generic;
using Helpers.Queue;
using Xunit;

public class HandlerQueueTests
{
    [Fact]
    public void HandlersRunInTurnWaitingForTheirResumerAndEndingOnTheirCompleter()
    {
        var log = new List<string>();
        var queue = new HandlerQueue();
        queue.Enqueue(new ActionHandler(h => log.Add("intro"), h => { log.Add("intro done"); queue.OnTrigger("scene shown"); }).SetCompleter("tapped"));
        queue.Enqueue(new ActionHandler(h => log.Add("hint")).SetResumer("scene shown"));
        queue.Enqueue(new ActionHandler(h => { log.Add("reward"); h.Complete(); }));

        queue.Begin();
        queue.OnTrigger("scene shown");
        Assert.Equal(new[] { "intro" }, log);

        // the next handler's resumer, raised by the finished one as it exits (as the puzzle tutorial's steps do)
        queue.OnTrigger("tapped");
        Assert.Equal(new[] { "intro", "intro done", "hint" }, log);

        queue.CompleteAndNext();
        Assert.Equal(new[] { "intro", "intro done", "hint", "reward" }, log);
    }
}
