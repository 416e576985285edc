/*
 * Timed transition: TweenIn starts two independent timers at the same moment. tweenIn runs after
 * InDuration seconds and complete after FullDuration, e.g. 0.5 and 1.2 give the swap at 0.5 s and
 * the finish at 1.2 s.
 */
using System;
using UniRx;
using UnityEngine;

namespace Stories.Transitions
{
    public class StoryTransition : MonoBehaviour
    {
        public float InDuration;
        public float FullDuration;

        public void TweenIn(Action tweenIn, Action complete)
        {
            Observable.Timer(TimeSpan.FromSeconds(InDuration)).Subscribe(l =>
            {
                tweenIn?.Invoke();
            });

            // If FullDuration is shorter than InDuration, complete runs before tweenIn.
            Observable.Timer(TimeSpan.FromSeconds(FullDuration)).Subscribe(l =>
            {
                complete?.Invoke();
            });
        }
    }
}
