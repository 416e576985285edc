/*
 * Passes an animation event first to an optional Action set from code, then to the UnityEvent
 * listeners set in the inspector.
 */
using System;
using UnityEngine.Events;

namespace Helpers
{
    public class AnimationEventHandler : UnityEngine.MonoBehaviour
    {
        public UnityEvent OnAnimationEvent;
        
        public Action Handler { private get; set; }

        public void OnEvent()
        {
            Handler?.Invoke();
            OnAnimationEvent?.Invoke();
        }
    }
}
