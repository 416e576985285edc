// Stand-in for More Effective Coroutines (MEC): Timing runs IEnumerator<float> coroutines from the stand-in's
// frame loop (EngineLoop.Tickers, the Update segment). A coroutine runs its first step when started; a yielded
// time (Timing.WaitForSeconds) makes it wait until the local time reaches it, WaitForOneFrame waits one frame,
// WaitUntilDone waits for another coroutine to end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal readonly int Id;

        internal CoroutineHandle(int id)
        {
            Id = id;
        }
    }

    public static class Timing
    {
        private sealed class Routine
        {
            public int Id;
            public IEnumerator<float> Enumerator;
            public float ResumeAt;
            public int WaitingOn;
            public bool Done;
            public int SteppedFrame;
        }

        private static readonly List<Routine> _routines = new List<Routine>();
        private static Routine _current;
        private static int _nextId;
        private static float _localTime;

        /// <summary>Yield this to wait one frame.</summary>
        public static float WaitForOneFrame => float.NegativeInfinity;

        static Timing()
        {
            EngineLoop.Tickers += Tick;
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            if (coroutine == null) return default;
            var r = new Routine { Id = ++_nextId, Enumerator = coroutine };
            _routines.Add(r);
            Step(r);
            return new CoroutineHandle(r.Id);
        }

        /// <summary>Stops the coroutine; returns how many were stopped (0 or 1).</summary>
        public static int KillCoroutines(CoroutineHandle handle)
        {
            var r = _routines.Find(x => x.Id == handle.Id && handle.Id != 0 && !x.Done);
            if (r == null) return 0;
            Finish(r);
            return 1;
        }

        /// <summary>The time (in the coroutines' local time) to yield to wait the given seconds.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return _localTime + waitTime;
        }

        /// <summary>Yield this to wait until the other coroutine has ended.</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            var other = _routines.Find(x => x.Id == otherCoroutine.Id && otherCoroutine.Id != 0 && !x.Done);
            if (other == null || _current == null || other == _current) return 0f;
            _current.WaitingOn = other.Id;
            return float.NaN;
        }

        /// <summary>Stops every coroutine (for the loop's reset between tests).</summary>
        internal static void Reset()
        {
            foreach (var r in _routines) Finish(r);
            _routines.Clear();
        }

        private static void Tick()
        {
            _localTime += Time.deltaTime;
            foreach (var r in _routines.ToArray())
            {
                if (r.Done || r.SteppedFrame == Time.frameCount) continue;
                if (r.WaitingOn != 0)
                {
                    if (_routines.Exists(x => x.Id == r.WaitingOn && !x.Done)) continue;
                    r.WaitingOn = 0;
                }
                else if (r.ResumeAt > _localTime)
                {
                    continue;
                }
                Step(r);
            }
            _routines.RemoveAll(x => x.Done);
        }

        private static void Step(Routine r)
        {
            var previous = _current;
            _current = r;
            r.SteppedFrame = Time.frameCount;
            try
            {
                if (!r.Enumerator.MoveNext())
                {
                    Finish(r);
                    return;
                }
                var value = r.Enumerator.Current;
                if (float.IsNaN(value))
                {
                    r.ResumeAt = float.NegativeInfinity;
                }
                else
                {
                    r.WaitingOn = 0;
                    r.ResumeAt = value;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(r);
            }
            finally
            {
                _current = previous;
            }
        }

        private static void Finish(Routine r)
        {
            r.Done = true;
            r.WaitingOn = 0;
        }
    }
}
