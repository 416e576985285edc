// Stand-in for Unity's coroutines and yield instructions: a coroutine runs its first step when started and then
// from EngineLoop's frames (yield null: next frame; WaitForSeconds: after scaled time; WaitForEndOfFrame: at the
// frame's end; a nested IEnumerator or Coroutine: until it finishes; CustomYieldInstruction: while keepWaiting).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting => false;
        internal virtual bool AtEndOfFrame => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float _seconds; private float _until = float.NaN;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
        internal override bool KeepWaiting
        {
            get { if (float.IsNaN(_until)) _until = Time.time + _seconds; return Time.time < _until; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { internal override bool AtEndOfFrame => true; }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private object _waitingOn;
        internal IEnumerator Routine { get; }
        internal bool Done { get; private set; }

        private Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; Routine = routine; _stack.Push(routine); }

        internal override bool KeepWaiting => !Done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner?._coroutines.Add(c);
            _running.Add(c);
            c.Step(false);
            return c;
        }

        internal void Stop()
        {
            Done = true;
            _running.Remove(this);
            _owner?._coroutines.Remove(this);
        }

        internal static void Clear() => _running.Clear();

        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (var c in _running.ToArray()) if (!c.Done) c.Step(endOfFrame);
        }

        private bool _begun;
        private int _yieldFrame;

        private void Step(bool endOfFrame)
        {
            if (_begun)
            {
                if (_waitingOn is YieldInstruction e && e.AtEndOfFrame) { if (!endOfFrame) return; }
                else if (endOfFrame || Time.frameCount <= _yieldFrame || (_waitingOn is YieldInstruction y && y.KeepWaiting)) return;
            }
            _begun = true;
            _waitingOn = null;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (Done) return;
                if (!moved) { _stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { _stack.Push(nested); continue; }
                if (current is YieldInstruction yi) _ = yi.KeepWaiting;
                _waitingOn = current;
                _yieldFrame = Time.frameCount;
                return;
            }
            Stop();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;
        public bool isDone { get; protected set; }
        public float progress { get; protected set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove => _completed -= value;
        }

        internal override bool KeepWaiting => !isDone;

        internal void Complete() { progress = 1f; isDone = true; _completed?.Invoke(this); _completed = null; }
    }
}
