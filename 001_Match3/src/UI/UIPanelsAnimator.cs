using System;
using System.Collections.Generic;
using UI.UIAnimatorBehavior;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Moves a screen's panels in and out together (a HUD's top and bottom bars), each with its own show and hide
    /// animator; the callback runs once every panel has arrived.
    /// </summary>
    [Serializable]
    public class UIPanelsAnimator
    {
        [Serializable]
        public class Panel
        {
            public RectTransform Root;
            public WindowUIBaseAnimators Animators;
            public float Duration = UIAnimatorBehaviorBase.Duration;
        }

        public Canvas Canvas;
        public List<Panel> Panels = new List<Panel>();

        public void TweenIn(Action callback = null)
        {
            Animate(true, callback);
        }

        public void TweenOut(Action callback = null)
        {
            Animate(false, callback);
        }

        public void InstantTweenIn()
        {
            Instant(true);
        }

        public void InstantTweenOut()
        {
            Instant(false);
        }

        private void Animate(bool show, Action callback)
        {
            var left = 1;
            void OnPanelDone()
            {
                if (--left == 0)
                {
                    callback?.Invoke();
                }
            }

            foreach (var panel in Panels)
            {
                var animator = show ? panel.Animators?.ShowAnimatorBehavior : panel.Animators?.HideAnimatorBehavior;
                if (panel.Root == null || animator == null)
                {
                    continue;
                }

                left++;
                animator.Animate(panel.Root, OnPanelDone, Canvas, panel.Duration);
            }

            OnPanelDone();
        }

        private void Instant(bool show)
        {
            foreach (var panel in Panels)
            {
                var animator = show ? panel.Animators?.ShowAnimatorBehavior : panel.Animators?.HideAnimatorBehavior;
                if (panel.Root != null && animator != null)
                {
                    animator.Instant(panel.Root, Canvas);
                }
            }
        }
    }
}
