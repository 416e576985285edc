// Stand-in for UniRx's main-thread scheduling: one ticker on the stand-in's frame loop (EngineLoop.Tickers /
// LateTickers) that disposes what was added to destroyed GameObjects (AddTo), advances the scheduler that
// Observable.Timer/Interval run on (System.Reactive's HistoricalScheduler, by scaled Time.deltaTime, as UniRx's
// main-thread scheduler) and calls the per-frame observers (EveryUpdate, NextFrame, TimerFrame, ...).
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    internal static class RxLoop
    {
        private static HistoricalScheduler _scheduler = new HistoricalScheduler();
        private static readonly List<Action> _update = new List<Action>();
        private static readonly List<Action> _lateUpdate = new List<Action>();
        private static readonly List<(GameObject owner, IDisposable disposable)> _owned = new List<(GameObject, IDisposable)>();

        static RxLoop()
        {
            EngineLoop.Tickers += Tick;
            EngineLoop.LateTickers += LateTick;
        }

        /// <summary>The scheduler of the time-based observables (scaled game time).</summary>
        internal static IScheduler Scheduler => _scheduler;

        /// <summary>Calls onFrame every Update (or LateUpdate) from the next frame on, until disposed.</summary>
        internal static IDisposable EveryFrame(bool late, Action onFrame)
        {
            var list = late ? _lateUpdate : _update;
            var startFrame = Time.frameCount;
            Action action = () =>
            {
                if (Time.frameCount > startFrame) onFrame();
            };
            list.Add(action);
            return Disposable.Create(() => list.Remove(action));
        }

        /// <summary>Disposes the disposable when the GameObject is destroyed.</summary>
        internal static void DisposeWith(GameObject owner, IDisposable disposable)
        {
            if (owner == null)
            {
                disposable.Dispose();
                return;
            }
            _owned.Add((owner, disposable));
        }

        /// <summary>Drops every pending timer, per-frame observer and AddTo entry (for the loop's reset between tests).</summary>
        internal static void Reset()
        {
            _scheduler = new HistoricalScheduler();
            _update.Clear();
            _lateUpdate.Clear();
            _owned.Clear();
        }

        private static void Tick()
        {
            foreach (var entry in _owned.ToArray())
            {
                if (entry.owner != null) continue;
                _owned.Remove(entry);
                Run(entry.disposable.Dispose);
            }
            var dt = Time.deltaTime;
            if (dt > 0f) Run(() => _scheduler.AdvanceBy(TimeSpan.FromSeconds(dt)));
            RunAll(_update);
        }

        private static void LateTick() => RunAll(_lateUpdate);

        private static void RunAll(List<Action> list)
        {
            foreach (var action in list.ToArray())
            {
                if (list.Contains(action)) Run(action);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
