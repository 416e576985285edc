// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T>: a list of listeners that Invoke calls in
// the order they were added (listeners added or removed during an Invoke take effect from the next one).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void Add(Delegate listener) { if (listener != null) _listeners.Add(listener); }
        protected void Remove(Delegate listener) { int i = _listeners.LastIndexOf(listener); if (i >= 0) _listeners.RemoveAt(i); }
        protected Delegate[] Listeners => _listeners.ToArray();

        public void RemoveAllListeners() => _listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction listener in Listeners) listener(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> listener in Listeners) listener(arg0); }
    }
}
