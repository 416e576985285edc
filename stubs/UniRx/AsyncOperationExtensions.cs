// Stand-in for UniRx's AsyncOperation extensions: AsAsyncOperationObservable emits the operation once it is done
// (at once if it already is, else on the first frame it is found done), then completes.
using System;
using System.Reactive.Disposables;
using UnityEngine;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class AsyncOperationExtensions
    {
        public static IObservable<T> AsAsyncOperationObservable<T>(this T asyncOperation) where T : AsyncOperation =>
            RxObservable.Create<T>(observer =>
            {
                if (asyncOperation.isDone)
                {
                    observer.OnNext(asyncOperation);
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
                var subscription = new SingleAssignmentDisposable();
                subscription.Disposable = RxLoop.EveryFrame(false, () =>
                {
                    if (!asyncOperation.isDone) return;
                    subscription.Dispose();
                    observer.OnNext(asyncOperation);
                    observer.OnCompleted();
                });
                return subscription;
            });
    }
}
