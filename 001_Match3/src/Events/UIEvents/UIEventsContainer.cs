using System.Collections.Generic;

namespace Events.UIEvents
{
    public class UIEventsContainer
    {
        public readonly List<UIEventBase> Events;

        public UIEventsContainer(UIEventBase e) : this(new List<UIEventBase> { e })
        {
        }

        public UIEventsContainer(List<UIEventBase> events)
        {
            Events = events;
        }

        public void Execute()
        {
            foreach (var e in Events)
                UIEventManager.OnEvent(e);
        }
    }
}
