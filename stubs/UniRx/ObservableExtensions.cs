// Stand-in for UniRx's ObservableExtensions.Subscribe, for files that import UniRx but not System (where
// System.Reactive's Subscribe lives): non-generic overloads for the element types UniRx's factories emit, handed
// on to System.Reactive; being non-generic, they are picked over System's where both are imported.
using System;
using System.Reactive;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe(this IObservable<long> source, Action<long> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe(this IObservable<Unit> source, Action<Unit> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);
    }
}
