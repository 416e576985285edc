using System;
using System.Collections.Generic;

namespace Events.UIEvents
{
    public static class UIEventManager
    {
        private static readonly List<SingleEventListener> Listeners = new List<SingleEventListener>();

        // Every raised event goes through this delegate: first to the listeners, then to each subscriber in the order they subscribed.
        public static Action<UIEventBase> OnEventAction = NotifyListeners;

        public static void OnEvent(UIEventBase e)
        {
            OnEventAction(e);
        }

        public static void AddListener(SingleEventListener listener)
        {
            Listeners.Add(listener);
        }

        public static void ClearListeners()
        {
            Listeners.Clear();
        }

        public static void Dispose()
        {
            ClearListeners();
            OnEventAction = NotifyListeners;
        }

        private static void NotifyListeners(UIEventBase e)
        {
            foreach (var listener in Listeners.ToArray())
            {
                if (listener.EventType.IsInstanceOfType(e))
                    listener.Callback(e);
            }
        }

        public class SingleEventListener
        {
            public readonly Type EventType;
            public readonly Action<UIEventBase> Callback;

            public SingleEventListener(Type eventType, Action<UIEventBase> callback)
            {
                EventType = eventType;
                Callback = callback;
            }
        }
    }
}
