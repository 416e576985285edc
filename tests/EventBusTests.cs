using System.Collections.Generic;
using Events.UIEvents;
using Xunit;

public class EventBusTests : EngineTest
{
    private class Recorder : UIEventSubscriber
    {
        public readonly List<UIEventBase> Received = new List<UIEventBase>();
        public Recorder() => Subscribe();
        public void Stop() => Unsubscribe();
        protected override void OnUiEvent(UIEventBase e) => Received.Add(e);
    }

    public EventBusTests() => UIEventManager.Dispose();

    [Fact]
    public void RaisedEventsReachListenersOfTheirTypeAndEverySubscriberInOrder()
    {
        var heard = new List<UIEventBase>();
        UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(ActionEvent), heard.Add));
        var recorder = new Recorder();
        var first = new ActionEvent(null);
        var sound = new PlaySound(AudioClipName.button_click);
        var second = new ActionEvent(null);

        new UIEventsContainer(new List<UIEventBase> { first, sound, second }).Execute();

        Assert.Equal(new UIEventBase[] { first, second }, heard);
        Assert.Equal(new UIEventBase[] { first, sound, second }, recorder.Received);

        UIEventManager.ClearListeners();
        recorder.Stop();
        UIEventManager.OnEvent(new ActionEvent(null));
        Assert.Equal(2, heard.Count);
        Assert.Equal(3, recorder.Received.Count);
    }
}
