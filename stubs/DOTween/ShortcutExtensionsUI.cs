// Stand-in for DOTween's UI module (DG.Tweening): the tween shortcuts the game calls on UI types (CanvasGroup and
// Image fades, RectTransform anchored position and size); each tween's target is the component, so DOKill finds it.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.color.a, v =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, v);
            }, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            var t = DOTween.To(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
            t.target = target;
            return t;
        }
    }
}
