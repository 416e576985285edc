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

        public static Sequence TweenUIElementScale(Transform transform, float scale, float duration, float delay = 0f)
        {
            return DOTween.Sequence()
                .AppendInterval(delay)
                .Append(transform.DOScale(scale, duration));
        }
    }
}
