using System.Collections.Generic;

namespace Events.UIEvents
{
    public class UIEventsContainer
    {
        private readonly List<UIEventBase> _events;

        public UIEventsContainer(UIEventBase e) : this(new List<UIEventBase> { e })
        {
        }

        public UIEventsContainer(List<UIEventBase> events)
        {
            _events = events;
        }

        public void Execute()
        {
            foreach (var e in _events)
                UIEventManager.OnEvent(e);
        }
    }
}
