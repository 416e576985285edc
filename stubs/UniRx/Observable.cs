// Stand-in for UniRx (UniRx.Observable): the factory methods the game calls, handed on to System.Reactive.
// Timer/Interval run on the frame loop's scaled time; NextFrame/EveryUpdate/EveryLateUpdate/TimerFrame/
// IntervalFrame count the frame loop's frames; FromCoroutine runs a Unity coroutine on the MainThreadDispatcher.
using System;
using System.Collections;
using System.Reactive;
using System.Reactive.Disposables;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public enum FrameCountType
    {
        Update
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => RxObservable.Timer(dueTime, RxLoop.Scheduler);

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => RxObservable.Timer(dueTime, period, RxLoop.Scheduler);

        public static IObservable<long> Interval(TimeSpan period) => RxObservable.Interval(period, RxLoop.Scheduler);

        /// <summary>Emits once on the next frame, then completes.</summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update) =>
            RxObservable.Create<Unit>(observer =>
            {
                var subscription = new SingleAssignmentDisposable();
                subscription.Disposable = RxLoop.EveryFrame(false, () =>
                {
                    subscription.Dispose();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
                return subscription;
            });

        /// <summary>Emits the frame number (0, 1, ...) every Update from the next frame on.</summary>
        public static IObservable<long> EveryUpdate() => EveryFrame(false);

        /// <summary>Emits the frame number (0, 1, ...) every LateUpdate from the next frame on.</summary>
        public static IObservable<long> EveryLateUpdate() => EveryFrame(true);

        /// <summary>Emits 0 after the given number of frames, then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) =>
            RxObservable.Create<long>(observer =>
            {
                var frames = 0;
                var subscription = new SingleAssignmentDisposable();
                subscription.Disposable = RxLoop.EveryFrame(false, () =>
                {
                    if (++frames < dueTimeFrameCount) return;
                    subscription.Dispose();
                    observer.OnNext(0L);
                    observer.OnCompleted();
                });
                return subscription;
            });

        /// <summary>Emits 0, 1, ... every given number of frames.</summary>
        public static IObservable<long> IntervalFrame(int intervalFrameCount) =>
            RxObservable.Create<long>(observer =>
            {
                var frames = 0;
                var index = 0L;
                return RxLoop.EveryFrame(false, () =>
                {
                    if (++frames < intervalFrameCount) return;
                    frames = 0;
                    observer.OnNext(index++);
                });
            });

        /// <summary>Runs the coroutine on the MainThreadDispatcher; emits once when it ends, then completes.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) =>
            RxObservable.Create<Unit>(observer =>
            {
                var cancel = new BooleanDisposable();
                var running = MainThreadDispatcher.StartCoroutine(Wrap(coroutine(), observer, cancel));
                return Disposable.Create(() =>
                {
                    cancel.Dispose();
                    MainThreadDispatcher.Stop(running);
                });
            });

        private static IObservable<long> EveryFrame(bool late) =>
            RxObservable.Create<long>(observer =>
            {
                var index = 0L;
                return RxLoop.EveryFrame(late, () => observer.OnNext(index++));
            });

        private static IEnumerator Wrap(IEnumerator routine, IObserver<Unit> observer, BooleanDisposable cancel)
        {
            yield return routine;
            if (cancel.IsDisposed) yield break;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }
    }
}
