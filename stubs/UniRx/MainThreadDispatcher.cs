// Stand-in for UniRx's MainThreadDispatcher: a MonoBehaviour on its own GameObject (made when first needed, made
// again if destroyed) that runs Unity coroutines for code that is not a MonoBehaviour, and UniRx's micro
// coroutines (an IEnumerator stepped once per Update; every yield waits one frame).
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher _instance;

        private static MainThreadDispatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    _instance = go.AddComponent<MainThreadDispatcher>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        /// <summary>Starts the coroutine on the dispatcher's GameObject.</summary>
        public new static Coroutine StartCoroutine(IEnumerator routine) => ((MonoBehaviour)Instance).StartCoroutine(routine);

        /// <summary>Steps the routine once per Update (from the next update on) until it ends.</summary>
        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            var dispatcher = Instance;
            IDisposable subscription = null;
            subscription = RxLoop.EveryFrame(false, () =>
            {
                bool more;
                try
                {
                    more = dispatcher != null && routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more) subscription.Dispose();
            });
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine != null && _instance != null) _instance.StopCoroutine(coroutine);
        }
    }
}
