using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Weldavo.Core.Helpers
{
    /// <summary>
    /// Timers written as coroutines: each frame they hand the elapsed part of the duration (0..1) to perTick,
    /// end with perTick(1) and then call the callback.
    /// </summary>
    public static class CoroutinesTimers
    {
        /// <summary>Unity coroutine (MonoBehaviour.StartCoroutine).</summary>
        public static IEnumerator TimerTick(Action<float> perTick, float duration, Action callback = null)
        {
            var passed = 0f;
            while (passed < duration)
            {
                perTick?.Invoke(passed / duration);
                yield return null;
                passed += Time.deltaTime;
            }

            perTick?.Invoke(1f);
            callback?.Invoke();
        }

        /// <summary>MEC coroutine (Timing.RunCoroutine).</summary>
        public static IEnumerator<float> TimerTickAsFlaot(Action<float> perTick, float duration, Action callback = null)
        {
            var passed = 0f;
            while (passed < duration)
            {
                perTick?.Invoke(passed / duration);
                yield return MEC.Timing.WaitForOneFrame;
                passed += Time.deltaTime;
            }

            perTick?.Invoke(1f);
            callback?.Invoke();
        }
    }
}
