/*
 * Handlers test a UI event with IsHandle, then Handle it within a GameSession.
 */
using Events.UIEvents;

namespace EventHandlers {
    
    public interface IEventHandler{
        bool IsHandle(UIEventBase e);
        void Handle(GameSession gameSession, UIEventBase e);
        bool IsBreaker();
    }
}
