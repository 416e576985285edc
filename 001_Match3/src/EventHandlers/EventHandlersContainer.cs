/*
 * Dispatches a UI event to the registered handlers in list order, asking each one whether it
 * handles the event.
 */
using System.Collections.Generic;
using Events.UIEvents;

namespace EventHandlers
{
    public class EventHandlersContainer
    {
        private readonly List<IEventHandler> _handlers;

        public EventHandlersContainer(List<IEventHandler> handlers)
        {
            _handlers = handlers;
        }

        public void Handle(GameSession gameSession,UIEventBase e)
        {
            foreach (var h in _handlers)
            {
                if (h.IsHandle(e))
                {
                    h.Handle(gameSession, e);
                    // A breaker handler ends the dispatch. Later handlers for the same event run
                    // only when every earlier matching handler was set AsMultiple.
                    if (h.IsBreaker()) break;
                }
            }
        }
    }
}
