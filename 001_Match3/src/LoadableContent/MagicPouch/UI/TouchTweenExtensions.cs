using DG.Tweening;
using UnityEngine;

namespace LoadableContent.MagicPouch.UI
{
    public static class TouchTweenExtensions
    {
        // The answer to a tap: the element squashes and springs back to its scale, each half taking the given time.
        public static Sequence DoTouch(this Transform target, float duration)
        {
            Vector3 scale = target.localScale;
            return DOTween.Sequence()
                .Append(target.DOScale(new Vector3(scale.x * 1.1f, scale.y * 0.9f, scale.z), duration))
                .Append(target.DOScale(scale, duration));
        }
    }
}
