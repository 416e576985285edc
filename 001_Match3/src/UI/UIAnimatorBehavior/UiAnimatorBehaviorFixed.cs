/*
 * Tweens a panel back to its own current position from a fixed Offset away, ignoring the
 * canvas-based ends. For example, a panel at (0,100) with Offset (0,-200) starts at (0,-100) and
 * returns to (0,100). Instant still uses GetTo, which is the center.
 */
using System;
using UnityEngine;

namespace UI.UIAnimatorBehavior
{
    [CreateAssetMenu(menuName = "SYTAREX/UIAnimatorBehavior/Fixed", fileName = "Fixed")]
    public class UiAnimatorBehaviorFixed : UIAnimatorBehaviorBase
    {
        public Vector2 Offset;

        public override void Animate(RectTransform panelRoot, Action callback, Canvas canvas, float duration = Duration)
        {
            // Outside play mode this logs and returns without moving the panel or calling the
            // callback.
            if (!Application.isPlaying)
            {
                Debug.LogWarning("Do not use in edit mode!");
                return;
            }

            Vector2 to = panelRoot.anchoredPosition;
            Vector2 from = to + Offset;

            panelRoot.anchoredPosition = from;
            Animate(panelRoot, callback, to, duration);
        }

        protected override Vector2 GetFrom(Canvas canvas)
        {
            return GetBottom(canvas);
        }

        protected override Vector2 GetTo(Canvas canvas)
        {
            return GetCenter(canvas);
        }
    }
}
