/*
 * A typed base class for UI event handlers: the untyped Handle casts the event with "as" and
 * forwards it to the typed override.
 */
using Events.UIEvents;

namespace EventHandlers
{
    public abstract class EventHandler<T> : IEventHandler where T : UIEventBase
    {
        /// <summary>
        /// This is true by default, so a handler stops the container's dispatch after it runs
        /// unless AsMultiple is called.
        /// </summary>
        private bool _breaker = true;
        
        public abstract void Handle(GameSession gameSession, T e);

        /// <summary>
        /// The match is on the exact type, so events of derived types are not claimed by this
        /// handler.
        /// </summary>
        public virtual bool IsHandle(UIEventBase e) => e.GetType() == typeof(T);

        public void Handle(GameSession gameSession, UIEventBase e)
        {
            Handle(gameSession, e as T);
        }

        public bool IsBreaker() => _breaker;
        public IEventHandler AsSingle()
        {
            _breaker = true;
            return this;
        }

        public IEventHandler AsMultiple()
        {
            _breaker = false;
            return this;
        }
    }
}
