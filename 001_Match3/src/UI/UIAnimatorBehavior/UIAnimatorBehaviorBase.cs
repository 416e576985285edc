/*
 * Slides UI panels between preset anchored positions worked out from a canvas. Each subclass
 * chooses a start and an end from top, bottom, center, left or right. The Canvas overload of
 * Animate resolves both ends. The from/to overload snaps the panel to the start and passes on. The
 * last overload reads the panel's current position and gives the tween to a hidden helper
 * MonoBehaviour on the panel, which eases the position each tick and then calls the callback.
 * Instant jumps straight to the end position with no tween.
 */
using System;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Weldavo.Core.ScriptableObject;
using Weldavo.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UIAnimatorBehavior
{
    public abstract class UIAnimatorBehaviorBase : SelectableScriptableObject
    {
        public float Delay;

        public const float Duration = 0.15f;
        /// <summary>
        /// Pushes horizontal off-screen positions 10% past the canvas edge, so a 1080-wide canvas
        /// gives x = ±1188. It also scales the height fallback: 1536 × 1.1 = 1689.6.
        /// </summary>
        private const float Multiplier = 1.1f;
        /// <summary>
        /// Used only when no CanvasScaler is found, so the vertical travel still has a value.
        /// </summary>
        private const float MIN_HEIGHT = 1536f;

        /// <summary>
        /// Passed to CustomTweensHelper.GetCoeff on every tick to turn linear progress into eased
        /// progress.
        /// </summary>
        public CustomTweensHelper.Easing Ease = CustomTweensHelper.Easing.QuadOut;
        
        protected abstract Vector2 GetFrom(Canvas canvas);
        protected abstract Vector2 GetTo(Canvas canvas);

        protected Vector2 GetTop(Canvas canvas)
        {
            return new Vector2(0, GetScaledHeight(canvas));
        }

        protected Vector2 GetBottom(Canvas canvas)
        {
            return new Vector2(0, -GetScaledHeight(canvas));
        }

        protected Vector2 GetCenter(Canvas canvas)
        {
            return Vector2.zero;
        }

        protected Vector2 GetLeft(Canvas canvas)
        {
            if (canvas == null)
            {
                // With no canvas, the width comes from the screen in pixels instead of canvas
                // units.
                return new Vector2(-Screen.width * Multiplier, 0);
            }

            return new Vector2(-canvas.GetComponent<RectTransform>().sizeDelta.x * Multiplier, 0);
        }

        protected Vector2 GetRight(Canvas canvas)
        {
            if (canvas == null)
            {
                return new Vector2(Screen.width * Multiplier, 0);
            }

            return new Vector2(canvas.GetComponent<RectTransform>().sizeDelta.x * Multiplier, 0);
        }

        /// <summary>
        /// With a CanvasScaler present, this returns the reference height unscaled (1920 gives
        /// 1920). Without one, it returns 1536 × 1.1 = 1689.6. Top and bottom are therefore a full
        /// screen height away from center.
        /// </summary>
        protected float GetScaledHeight(Canvas canvas)
        {
            CanvasScaler scaler = null;

            if (canvas != null)
            {
                scaler = canvas.GetComponent<CanvasScaler>();
            }
            
            if (scaler == null)
            {
                return MIN_HEIGHT * Multiplier;
            }

            return scaler.referenceResolution.y;
        }
        
        public virtual void Animate(RectTransform panelRoot, Action callback, Canvas canvas, float duration = Duration)
        {
            // The subclass decides both ends here, so the same panel can enter or leave depending
            // on which asset is used.
            Animate(panelRoot, callback, GetFrom(canvas), GetTo(canvas), duration);
        }

        public void Animate(RectTransform panelRoot, Action callback, Vector2 from, Vector2 to, float duration = Duration)
        {
            if (panelRoot == null)
            {
                // A null panel returns here without invoking the callback.
                return;
            }

            // Snaps to the start first, because the next overload reads the current position as
            // its start point.
            panelRoot.anchoredPosition = from;
            Animate(panelRoot, callback, to, duration);
        }

        public void Animate(RectTransform panelRoot, Action callback, Vector2 to, float duration = Duration)
        {
            // Starts from wherever the panel is now, so a tween that is interrupted continues from
            // the current spot.
            Vector2 from = panelRoot.anchoredPosition;

            // GetOrAddComponent reuses one helper per panel. HideAndDontSave keeps the helper out
            // of the hierarchy view and out of saved scenes.
            UIAnimatorMonoBehaviour mb = panelRoot.gameObject.GetOrAddComponent<UIAnimatorMonoBehaviour>();
            mb.hideFlags = HideFlags.HideAndDontSave;

            mb.Animate(panelRoot, from, to, Ease, duration, callback);
        }

        public void Instant(RectTransform panelRoot, Canvas canvas)
        {
            panelRoot.anchoredPosition = GetTo(canvas);
        }

        /// <summary>
        /// A ScriptableObject cannot run coroutines, so the tween runs on this component attached
        /// to the panel's GameObject.
        /// </summary>
        private class UIAnimatorMonoBehaviour : MonoBehaviour
        {
            public void Animate(RectTransform target, Vector2 from, Vector2 newPos, CustomTweensHelper.Easing easing, float duration, Action onComplete = null)
            {
                // A coroutine cannot start on an inactive object. The callback runs at once
                // instead, and the panel stays at its start position.
                if (!gameObject.activeInHierarchy)
                {
                    onComplete?.Invoke();
                    return;
                }

                StartCoroutine(CoroutinesTimers.TimerTick(f =>
                {
                    float coeff = CustomTweensHelper.GetCoeff(f, easing);
                    // Lerp clamps the eased coefficient to [0,1]. The Vector2 ends are widened to
                    // Vector3 here, and the result is narrowed back to a Vector2.
                    target.anchoredPosition = Vector3.Lerp(from, newPos, coeff);
                }, duration, onComplete));
            }
        }
    }
}
