// The stand-in's frame loop (the engine's player loop): tests and the start example call EngineLoop.Frame() or
// Run(); each frame advances Time, calls Start/FixedUpdate/Update/LateUpdate on active behaviours, resumes
// coroutines, runs the plug-ins' tickers (tweens, timers) and the scheduled Invoke calls, then destroys what
// Destroy marked. Activation calls Awake/OnEnable/OnDisable/OnDestroy as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<(float at, bool realtime, Action action)> _timers = new List<(float, bool, Action)>();
        private static readonly List<Invocation> _invocations = new List<Invocation>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Plug-ins' per-frame work (tweens, Rx timers, MEC), run after Update and before LateUpdate.</summary>
        internal static event Action Tickers;
        internal static event Action LateTickers;
        internal static event Action EndOfFrame;

        public static float DefaultDeltaTime = 1f / 60f;

        /// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
        public static void Frame() => Frame(DefaultDeltaTime);
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (var b in Behaviours().Where(b => !b._started).ToList())
            {
                if (!b.isActiveAndEnabled || b._started) continue;
                b._started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled) Call(b, "FixedUpdate");
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled && b._started) Call(b, "Update");
            Coroutine.ResumeAll(false);
            Tickers?.Invoke();
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled && b._started) Call(b, "LateUpdate");
            LateTickers?.Invoke();
            RunTimers();
            RunInvocations();
            Coroutine.ResumeAll(true);
            EndOfFrame?.Invoke();
            DestroyPending();
        }

        /// <summary>Runs the given number of frames.</summary>

        /// <summary>Runs frames until the given (unscaled) seconds have passed.</summary>
        public static void RunFor(float seconds)
        {
            var end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-5f) Frame(Mathf.Min(DefaultDeltaTime, end - Time.unscaledTime));
        }

        /// <summary>Runs frames until the condition holds or maxFrames have run; returns whether it holds.</summary>

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour, as the engine does.</summary>
        public static void ApplicationPause(bool paused) { foreach (var b in Behaviours().ToList()) if (b.isActiveAndEnabled) Call(b, "OnApplicationPause", paused); }
        public static void ApplicationQuit() { foreach (var b in Behaviours().ToList()) Call(b, "OnApplicationQuit"); }
        /// <summary>Sends OnGUI to every active behaviour.</summary>
        public static void Gui() { foreach (var b in Behaviours().ToList()) if (b.isActiveAndEnabled) Call(b, "OnGUI"); }

        /// <summary>Destroys every object and clears the loop's state (between tests).</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.All.Where(g => g.transform.parent == null).ToList()) Object.DestroyNow(g);
            _toDestroy.Clear(); _timers.Clear(); _invocations.Clear();
            Coroutine.Clear();
            DG.Tweening.TweenRunner.Clear();
            MEC.Timing.Reset();
            UniRx.RxLoop.Reset();
            Time.Reset();
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            GameObject.All.ToList().SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();

        internal static void After(float seconds, Action action) => _timers.Add((Time.time + seconds, false, action));
        internal static void AfterRealtime(float seconds, Action action) => _timers.Add((Time.realtimeSinceStartup + seconds, true, action));
        internal static void DestroyAtEndOfFrame(Object obj) { if (!_toDestroy.Contains(obj)) _toDestroy.Add(obj); }

        private static void RunTimers()
        {
            var due = _timers.Where(t => (t.realtime ? Time.realtimeSinceStartup : Time.time) >= t.at).ToList();
            foreach (var t in due) { _timers.Remove(t); t.action(); }
        }

        private static void DestroyPending()
        {
            var list = _toDestroy.ToList();
            _toDestroy.Clear();
            foreach (var o in list) Object.DestroyNow(o);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            Awake(b);
            if (b.enabled && !b._onEnableCalled && !b._destroyed) { b._onEnableCalled = true; Call(b, "OnEnable"); }
        }

        internal static void OnComponentRemoved(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (b._onEnableCalled) { b._onEnableCalled = false; Call(b, "OnDisable"); }
            b.StopAllCoroutines();
            OnDestroyed(b);
        }

        internal static void OnDestroyed(MonoBehaviour b) { if (b._awoken) Call(b, "OnDestroy"); }

        internal static void OnEnabledChanged(Behaviour behaviour, bool enabled)
        {
            if (!(behaviour is MonoBehaviour b)) return;
            if (enabled)
            {
                Awake(b);
                if (!b._onEnableCalled) { b._onEnableCalled = true; Call(b, "OnEnable"); }
            }
            else if (b._onEnableCalled) { b._onEnableCalled = false; Call(b, "OnDisable"); }
        }

        internal static void OnActiveChanged(GameObject go, bool active, bool includeSelf = true)
        {
            var objects = go.Descendants(true).Where(g => g == go ? includeSelf || true : g.activeSelf).ToList();
            var behaviours = objects.Where(g => !active || g.activeInHierarchy).SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();
            if (active)
            {
                foreach (var b in behaviours)
                {
                    if (b._destroyed || !b.gameObject.activeInHierarchy) continue;
                    Awake(b);
                    if (b.enabled && !b._onEnableCalled && !b._destroyed) { b._onEnableCalled = true; Call(b, "OnEnable"); }
                }
            }
            else
            {
                foreach (var b in behaviours)
                {
                    if (b._onEnableCalled) { b._onEnableCalled = false; Call(b, "OnDisable"); }
                    b.StopAllCoroutines();
                }
            }
        }

        private static void Awake(MonoBehaviour b)
        {
            if (b._awoken) return;
            b._awoken = true;
            Call(b, "Awake");
        }

        internal static void Send(Component c, string method)
        {
            foreach (var b in c.gameObject.Components.OfType<MonoBehaviour>().ToList()) Call(b, method);
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            var m = Find(b.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        private static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name + argCount);
            if (_messages.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= argCount && !x.IsGenericMethod);
            return _messages[key] = m;
        }

        private sealed class Invocation
        {
            public MonoBehaviour Target; public string Method; public float At; public float Repeat;
        }

        internal static void Schedule(MonoBehaviour b, string method, float time, float repeat) =>
            _invocations.Add(new Invocation { Target = b, Method = method, At = Time.time + time, Repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour b, string method) =>
            _invocations.RemoveAll(i => i.Target == (object)b && (method == null || i.Method == method));

        private static void RunInvocations()
        {
            foreach (var i in _invocations.Where(i => Time.time >= i.At).ToList())
            {
                if (!i.Target) { _invocations.Remove(i); continue; }
                if (i.Repeat > 0) i.At += i.Repeat; else _invocations.Remove(i);
                if (i.Target.isActiveAndEnabled || i.Repeat <= 0) Call(i.Target, i.Method);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1f; }
    }
}
