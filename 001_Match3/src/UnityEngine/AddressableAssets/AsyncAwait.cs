// The studio's AsyncAwait<T> (UnityEngine.AddressableAssets), which waits for a set of Addressables
// handles (or other AsyncAwait sets): after Await(), Ready is raised once every part has completed, with the results
// in the order the parts were added (a failed load gives its default, null). A handler added after that is called at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public class AsyncAwait<T>
    {
        private readonly List<IList<T>> _parts = new List<IList<T>>();
        private Action<IList<T>> _ready;
        private IList<T> _results;
        private int _pending;
        private bool _awaiting;

        public event Action<IList<T>> Ready
        {
            add
            {
                if (_results != null) value(_results);
                else _ready += value;
            }
            remove => _ready -= value;
        }

        public void Add(AsyncOperationHandle<T> handle)
        {
            var index = Reserve();
            handle.Completed += h => Arrive(index, new[] { h.Result });
        }

        public void Add(AsyncAwait<T> other)
        {
            var index = Reserve();
            other.Ready += list => Arrive(index, list);
        }

        public AsyncAwait<T> Await()
        {
            _awaiting = true;
            TryFinish();
            return this;
        }

        private int Reserve()
        {
            _parts.Add(null);
            _pending++;
            return _parts.Count - 1;
        }

        private void Arrive(int index, IList<T> results)
        {
            if (_parts[index] != null) return;
            _parts[index] = results ?? new T[0];
            _pending--;
            TryFinish();
        }

        private void TryFinish()
        {
            if (!_awaiting || _pending > 0 || _results != null) return;
            _results = _parts.SelectMany(p => p).ToList();
            var ready = _ready;
            _ready = null;
            ready?.Invoke(_results);
        }
    }
}
