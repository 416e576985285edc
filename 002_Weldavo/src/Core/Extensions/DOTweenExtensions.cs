using System;
using DG.Tweening;

namespace Weldavo.Core.Extensions
{
    public static class DOTweenExtensions
    {
        /// <summary>
        /// A tween of nothing but time: calls onUpdate with the progress, 0 to 1, on each step for the duration
        /// (to join work that has no tween of its own, such as rebuilding a layout, to a sequence).
        /// </summary>
        public static Tweener DOGeneric(float duration, Action<float> onUpdate)
        {
            var progress = 0f;
            return DOTween.To(() => progress, value =>
            {
                progress = value;
                onUpdate?.Invoke(value);
            }, 1f, duration);
        }
    }
}
