// Stand-in for DOTween (DG.Tweening): the DOTween entry points the game calls (Sequence, To, Clear, ManualUpdate);
// the tweens run from the stand-in's frame loop (see Tween.cs).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped, (a, b) => Math.Abs(b - a));

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(() => getter(), v => setter(v), endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => Math.Abs(b - a));

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new ValueTweener<Vector2>(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, Vector2.Distance);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(() => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new ValueTweener<Color>(() => getter(), v => setter(v), endValue, duration, LerpColor, null);

        /// <summary>Tweens a virtual float from startValue to endValue, passing each value to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new ValueTweener<float>(v => setter(v), startValue, endValue, duration, Mathf.LerpUnclamped, (a, b) => Math.Abs(b - a));

        /// <summary>Kills every tween (without calling their callbacks); the ones of every update type.</summary>
        public static void Clear(bool destroy = false) => TweenRunner.Clear();

        internal static Color LerpColor(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}
