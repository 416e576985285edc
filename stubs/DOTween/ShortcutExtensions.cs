// Stand-in for DOTween (DG.Tweening): the tween shortcuts the game calls on Transform, Material and
// SpriteRenderer (DOMove, DOScale, DOScaleY, DOJump, DOShakeRotation, DOShakePosition, DOPunchScale, DOColor,
// DOKill); each tween's target is the component or material, so DOKill finds it.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.position, v => target.position = snapping ? Snap(v) : v, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var t = DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.localScale.y, v =>
            {
                var s = target.localScale;
                target.localScale = new Vector3(s.x, v, s.z);
            }, endValue, duration);
            t.target = target;
            return t;
        }

        /// <summary>Moves to endValue in numJumps arcs of the given height (world position).</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            var jump = new FunctionTweener<Vector3>(() => target.position, v => target.position = snapping ? Snap(v) : v, duration, (start, eased, linear) =>
            {
                var f = eased * numJumps;
                f -= Mathf.Floor(f);
                if (eased >= 1f) f = 0f;
                var p = Vector3.LerpUnclamped(start, endValue, eased);
                return new Vector3(p.x, p.y + jumpPower * 4f * f * (1f - f), p.z);
            });
            jump.easeType = Ease.Linear;
            jump.target = target;
            var s = DOTween.Sequence();
            s.target = target;
            s.AppendTween(jump);
            return s;
        }

        /// <summary>Shakes the local rotation (around Z) and comes back to it.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            var shake = new Shake(strength, vibrato, randomness, fadeOut);
            var t = new FunctionTweener<Quaternion>(() => target.localRotation, v => target.localRotation = v, duration,
                (start, eased, linear) => start * Quaternion.Euler(0f, 0f, shake.At(eased).x));
            t.target = target;
            return t;
        }

        /// <summary>Shakes the local position (on X and Y) and comes back to it.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var shake = new Shake(strength, vibrato, randomness, fadeOut);
            var t = new FunctionTweener<Vector3>(() => target.localPosition, v => target.localPosition = snapping ? Snap(v) : v, duration,
                (start, eased, linear) =>
                {
                    var o = shake.At(eased);
                    return new Vector3(start.x + o.x, start.y + o.y, start.z);
                });
            t.target = target;
            return t;
        }

        /// <summary>Punches the local scale towards start + punch, oscillating back to the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            if (vibrato < 1) vibrato = 1;
            elasticity = Mathf.Clamp01(elasticity);
            var t = new FunctionTweener<Vector3>(() => target.localScale, v => target.localScale = v, duration, (start, eased, linear) =>
            {
                if (eased >= 1f) return start;
                var wave = Mathf.Sin(eased * Mathf.PI * (vibrato + 0.5f));
                if (wave < 0f) wave *= elasticity;
                return start + punch * (wave * (1f - eased));
            });
            t.easeType = Ease.Linear;
            t.target = target;
            return t;
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            var t = DOTween.To(() => target.color, v => target.color = v, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var t = DOTween.To(() => target.color, v => target.color = v, endValue, duration);
            t.target = target;
            return t;
        }

        /// <summary>Kills the tweens whose target is this component; returns how many were killed.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenRunner.KillTarget(target, complete);

        private static Vector3 Snap(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));

        /// <summary>Offsets that move between random points vibrato times, back to zero at the end.</summary>
        private sealed class Shake
        {
            private readonly Vector2[] _points;
            private readonly bool _fadeOut;

            internal Shake(float strength, int vibrato, float randomness, bool fadeOut)
            {
                if (vibrato < 1) vibrato = 1;
                _fadeOut = fadeOut;
                _points = new Vector2[vibrato + 1];
                var random = new System.Random(vibrato * 7919 + (int)(strength * 100f));
                var angle = (float)random.NextDouble() * 360f;
                for (int i = 1; i < vibrato; i++)
                {
                    angle += 180f + ((float)random.NextDouble() * 2f - 1f) * randomness;
                    var rad = angle * Mathf.Deg2Rad;
                    _points[i] = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * strength;
                }
            }

            internal Vector2 At(float t)
            {
                if (t <= 0f || t >= 1f) return Vector2.zero;
                var f = t * (_points.Length - 1);
                var i = (int)f;
                var p = Vector2.Lerp(_points[i], _points[i + 1], f - i);
                return _fadeOut ? p * (1f - t) : p;
            }
        }
    }
}
