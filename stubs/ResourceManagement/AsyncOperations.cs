// Stand-in for Unity's Addressables operation handles (UnityEngine.ResourceManagement.AsyncOperations): a handle
// wraps an operation that completes from the engine loop (EngineLoop.Tickers) with a result, or fails with Status
// Failed and OperationException set; Completed is raised either way, and at once for a handle already done.
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None = 0,
        Succeeded = 1,
        Failed = 2
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly ResourceOperation<TObject> _operation;

        internal AsyncOperationHandle(ResourceOperation<TObject> operation)
        {
            _operation = operation;
        }

        internal ResourceOperation<TObject> Operation => _operation;

        public bool IsDone => _operation != null && _operation.IsDone;
        public TObject Result => _operation == null ? default : _operation.Result;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (_operation == null) throw new Exception("Attempting to use an invalid operation handle");
                _operation.AddCompleted(value);
            }
            remove => _operation?.RemoveCompleted(value);
        }
    }

    /// <summary>The work behind a handle: done once, with a result or an exception.</summary>
    internal sealed class ResourceOperation<TObject>
    {
        private Action<AsyncOperationHandle<TObject>> _completed;

        public bool IsDone { get; private set; }
        public TObject Result { get; private set; }
        public AsyncOperationStatus Status { get; private set; } = AsyncOperationStatus.None;
        public Exception Exception { get; private set; }

        public AsyncOperationHandle<TObject> Handle => new AsyncOperationHandle<TObject>(this);

        public void AddCompleted(Action<AsyncOperationHandle<TObject>> callback)
        {
            if (IsDone) Invoke(callback);
            else _completed += callback;
        }

        public void RemoveCompleted(Action<AsyncOperationHandle<TObject>> callback) => _completed -= callback;

        public void Succeed(TObject result) => Finish(result, null);

        public void Fail(Exception exception) => Finish(default, exception);

        private void Finish(TObject result, Exception exception)
        {
            if (IsDone) return;
            Result = result;
            Exception = exception;
            Status = exception == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            IsDone = true;
            if (exception != null) Debug.LogError(exception.Message);
            var callbacks = _completed;
            _completed = null;
            if (callbacks == null) return;
            foreach (Action<AsyncOperationHandle<TObject>> callback in callbacks.GetInvocationList()) Invoke(callback);
        }

        private void Invoke(Action<AsyncOperationHandle<TObject>> callback)
        {
            try { callback(Handle); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Runs queued operation steps on the next engine frame, after Update, as the Addressables system does.</summary>
    internal static class ResourceOperationQueue
    {
        private static readonly List<Action> _pending = new List<Action>();

        static ResourceOperationQueue()
        {
            EngineLoop.Tickers += Tick;
        }

        public static void Enqueue(Action step) => _pending.Add(step);

        private static void Tick()
        {
            if (_pending.Count == 0) return;
            var steps = _pending.ToArray();
            _pending.Clear();
            foreach (var step in steps)
            {
                try { step(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
