// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components on a GameObject; MonoBehaviour's
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...), coroutines and Invoke run
// from EngineLoop, the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public new string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }

        internal virtual void ResetState() { }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy) EngineLoop.OnEnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started, _onEnableCalled;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        internal override void ResetState()
        {
            _awoken = _started = _onEnableCalled = false;
            typeof(MonoBehaviour).GetField(nameof(_coroutines), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(this, new List<Coroutine>());
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        /// <summary>Stops the coroutines started by name; this stand-in starts none by name.</summary>
        public void StopAllCoroutines() { foreach (var c in _coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineLoop.Schedule(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.Schedule(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);

    }
}
