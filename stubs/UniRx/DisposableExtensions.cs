// Stand-in for UniRx's AddTo extensions: a subscription added to a GameObject (or a component's GameObject) is
// disposed when that GameObject is destroyed; added to a collection, it is kept there.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (container == null) throw new ArgumentNullException(nameof(container));
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            RxLoop.DisposeWith(gameObject, disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            RxLoop.DisposeWith(gameObjectComponent == null ? null : gameObjectComponent.gameObject, disposable);
            return disposable;
        }
    }
}
