// Stand-in for DOTween (DG.Tweening): tweens and sequences that run for real from the stand-in's frame loop
// (EngineLoop.Tickers): they wait their delay, interpolate over their duration with their ease, loop, and call
// OnStart/OnUpdate/OnComplete/OnKill; sequences run their appended, joined and inserted tweens and callbacks in
// time order. Values are written through the setters; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear = 1,
        OutQuad = 6,
        InBack = 26,
        OutBack = 27
    }

    public enum UpdateType
    {
        Normal = 0,
        Manual = 3
    }

    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease easeType = Ease.OutQuad;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal bool isSpeedBased;
        internal object target;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal Sequence sequenceParent;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool started;
        internal float delayElapsed;
        internal float elapsed;
        internal float position;
        internal int completedLoops;

        internal Tween()
        {
            TweenRunner.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Captures start values the first time the tween is rendered.</summary>
        internal virtual void Startup() { }

        /// <summary>Renders the given position (0..duration) inside the current loop.</summary>
        internal abstract void ApplyPosition(float pos, bool internalCallbacks);

        /// <summary>Goes back to the start of a loop (sequences rewind their children).</summary>
        internal virtual void OnLoopRestart() { }

        /// <summary>Runs one update of a top-level tween by the given time.</summary>
        internal void Update(float dt)
        {
            if (!active || !isPlaying || isComplete) return;
            if (target is UnityEngine.Object o && !o)
            {
                Kill(false);
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(elapsed + dt, true);
        }

        /// <summary>Moves the tween to the given time after its delay, calling its callbacks on the way.</summary>
        internal void Goto(float to, bool internalCallbacks)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (!active) return;
            }
            var full = FullDuration;
            var done = to >= full;
            if (done) to = full;
            int loopsDone;
            float pos;
            if (done)
            {
                loopsDone = loops;
                pos = duration;
            }
            else if (duration <= 0f)
            {
                loopsDone = 0;
                pos = 0f;
            }
            else
            {
                loopsDone = (int)Math.Floor(to / duration);
                pos = to - loopsDone * duration;
            }
            while (completedLoops < loopsDone && (!done || completedLoops < loopsDone - 1))
            {
                ApplyPosition(duration, internalCallbacks);
                if (!active) return;
                completedLoops++;
                OnLoopRestart();
            }
            elapsed = to;
            position = pos;
            ApplyPosition(pos, internalCallbacks);
            if (!active) return;
            onUpdate?.Invoke();
            if (done && active && !isComplete)
            {
                completedLoops = loops;
                isComplete = true;
                onComplete?.Invoke();
                if (autoKill && sequenceParent == null) Kill(false);
            }
        }

        /// <summary>Rewinds a nested tween to its start without callbacks (the parent sequence restarted a loop).</summary>
        internal void RewindNested()
        {
            if (!started) return;
            elapsed = position = 0f;
            completedLoops = 0;
            isComplete = false;
            OnLoopRestart();
            ApplyPosition(0f, false);
        }

        internal void Complete()
        {
            if (!active || isComplete || loops < 0 || sequenceParent != null) return;
            delayElapsed = delay;
            Goto(FullDuration, false);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            isPlaying = false;
            OnKilled();
            onKill?.Invoke();
        }

        internal virtual void OnKilled() { }

        internal float Eased(float pos)
        {
            if (duration <= 0f) return 1f;
            return EaseManager.Evaluate(easeType, Mathf.Clamp01(pos / duration));
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tween of a value of type T through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, float> _distance;
        private readonly T _endValue;
        private T _startValue;
        private bool _hasStart;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            _distance = distance;
            this.duration = duration;
        }

        internal ValueTweener(Action<T> setter, T startValue, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
            : this(null, setter, endValue, duration, lerp, distance)
        {
            _startValue = startValue;
            _hasStart = true;
        }

        internal override void Startup()
        {
            if (!_hasStart)
            {
                _startValue = _getter();
                _hasStart = true;
            }
            if (isSpeedBased && _distance != null)
            {
                var speed = duration;
                duration = speed > 0f ? _distance(_startValue, _endValue) / speed : 0f;
            }
        }

        internal override void ApplyPosition(float pos, bool internalCallbacks)
        {
            _setter(_lerp(_startValue, _endValue, Eased(pos)));
        }
    }

    /// <summary>A tween driven by a function of the start value and the eased time (jumps, shakes, punches).</summary>
    internal sealed class FunctionTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, float, float, T> _at;
        private T _startValue;

        /// <param name="at">Value from the start value, the eased progress (0..1) and the linear progress.</param>
        internal FunctionTweener(Func<T> getter, Action<T> setter, float duration, Func<T, float, float, T> at)
        {
            _getter = getter;
            _setter = setter;
            _at = at;
            this.duration = duration;
        }

        internal override void Startup() => _startValue = _getter();

        internal override void ApplyPosition(float pos, bool internalCallbacks)
        {
            var linear = duration <= 0f ? 1f : Mathf.Clamp01(pos / duration);
            _setter(_at(_startValue, Eased(pos), linear));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastTweenInsertTime;
        private float _renderedPos = -1f;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(float at, Tween t)
        {
            if (t == null || t == this || t.sequenceParent != null || !t.active) return;
            t.sequenceParent = this;
            TweenRunner.Remove(t);
            _items.Add(new Item { At = at, Tween = t });
            _lastTweenInsertTime = at;
            duration = Mathf.Max(duration, at + t.delay + t.FullDuration);
        }

        internal void AppendTween(Tween t) => AddTween(duration, t);
        internal void JoinTween(Tween t) => AddTween(_lastTweenInsertTime, t);

        internal void AddCallback(float at, TweenCallback callback)
        {
            _items.Add(new Item { At = at, Callback = callback });
            duration = Mathf.Max(duration, at);
        }

        internal void AppendInterval(float interval) => duration += interval;

        internal override void Startup()
        {
            foreach (var item in _items)
            {
                if (item.Tween != null) duration = Mathf.Max(duration, item.At + item.Tween.delay + item.Tween.FullDuration);
            }
            var sorted = _items.OrderBy(i => i.At).ToList();
            _items.Clear();
            _items.AddRange(sorted);
        }

        internal override void ApplyPosition(float pos, bool internalCallbacks)
        {
            if (duration > 0f) pos = Mathf.Clamp(Eased(pos) * duration, 0f, duration);
            var prev = _renderedPos;
            foreach (var item in _items.ToArray())
            {
                if (!active) return;
                if (item.Callback != null)
                {
                    if (prev < item.At && item.At <= pos && internalCallbacks) item.Callback();
                    continue;
                }
                var t = item.Tween;
                if (!t.active || t.isComplete) continue;
                var local = pos - item.At - t.delay;
                if (local < 0f) continue;
                t.Goto(local, internalCallbacks);
            }
            _renderedPos = pos;
        }

        internal override void OnLoopRestart()
        {
            _renderedPos = -1f;
            for (int i = _items.Count - 1; i >= 0; i--) _items[i].Tween?.RewindNested();
        }

        internal override void OnKilled()
        {
            foreach (var item in _items)
            {
                if (item.Tween != null)
                {
                    item.Tween.active = false;
                    item.Tween.isPlaying = false;
                }
            }
        }
    }

    /// <summary>Runs the top-level tweens from the frame loop.</summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static TweenRunner()
        {
            EngineLoop.Tickers += Tick;
        }

        internal static void Add(Tween t) => _tweens.Add(t);
        internal static void Remove(Tween t) => _tweens.Remove(t);

        internal static IEnumerable<Tween> All => _tweens.ToArray();

        private static void Tick() => Run(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);

        internal static void Run(UpdateType type, float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (t.updateType != type || t.sequenceParent != null) continue;
                try
                {
                    t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Kill(false);
                }
            }
            _tweens.RemoveAll(t => !t.active);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (var t in _tweens.ToArray())
            {
                if (t.active && t.sequenceParent == null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            _tweens.RemoveAll(t => !t.active);
            return count;
        }

        internal static int Clear()
        {
            var count = _tweens.Count;
            foreach (var t in _tweens)
            {
                t.active = false;
                t.isPlaying = false;
            }
            _tweens.Clear();
            return count;
        }
    }

    internal static class EaseManager
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
