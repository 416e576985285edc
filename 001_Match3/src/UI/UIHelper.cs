using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public static partial class UIHelper
    {
        public static Sequence TweenUIElementColor(Graphic graphic, Color color, float duration, float delay = 0f)
        {
            return DOTween.Sequence()
                .AppendInterval(delay)
                .Append(DOTween.To(() => graphic.color, c => graphic.color = c, color, duration));
        }

        /// <summary>Moves the element's anchored position, with the older screens' ease names; calls onComplete at the end.</summary>
        public static Sequence TweenUIElementPosition(RectTransform transform, Vector2 position, Holoville.HOTween.EaseType ease, float duration, float delay = 0f, Action onComplete = null)
        {
            return DOTween.Sequence()
                .AppendInterval(delay)
                .Append(DOTween.To(() => transform.anchoredPosition, p => transform.anchoredPosition = p, position, duration)
                    .SetEase(ease == Holoville.HOTween.EaseType.EaseOutQuad ? Ease.OutQuad : Ease.Linear))
                .AppendCallback(() => onComplete?.Invoke());
        }

        public static Sequence TweenUIElementScale(Transform transform, float scale, float duration, float delay = 0f)
        {
            return DOTween.Sequence()
                .AppendInterval(delay)
                .Append(transform.DOScale(scale, duration));
        }
    }
}
