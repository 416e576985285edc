// Stand-in for UniRx's CompositeDisposable: a collection of disposables disposed together, handed on to
// System.Reactive's CompositeDisposable (which is sealed, so this wraps it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable _inner = new System.Reactive.Disposables.CompositeDisposable();

        public int Count => _inner.Count;
        public bool IsReadOnly => false;
        public bool IsDisposed => _inner.IsDisposed;

        public void Add(IDisposable item) => _inner.Add(item);
        public bool Remove(IDisposable item) => _inner.Remove(item);
        public void Clear() => _inner.Clear();
        public bool Contains(IDisposable item) => _inner.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => _inner.CopyTo(array, arrayIndex);
        public void Dispose() => _inner.Dispose();
        public IEnumerator<IDisposable> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
