/*
 * Tween module that maps progress through an AnimationCurve to an alpha value and applies it to
 * targets implementing IAlphaAdapter.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    [CreateAssetMenu(fileName = nameof(LerpAlphaModule), menuName = "Weldavo/Effects/TransformLerp/AlphaModule")]
    public class LerpAlphaModule : TransformLerpSettingsModule
    {
        /// <summary>
        /// The default curve is constant 1 over 0..1, so a state of 0.5 gives alpha 1 until the
        /// curve is edited.
        /// </summary>
        public AnimationCurve Curve = AnimationCurve.Constant(0, 1, 1);

        public float GetAlpha(float state)
        {
            return Curve.Evaluate(state);
        }

        public override void Lerp(float state, UnityEngine.Component target)
        {
            // Targets that do not implement IAlphaAdapter are left unchanged.
            if (!(target is IAlphaAdapter adapter))
            {
                return;
            }

            adapter.SetAlpha(GetAlpha(state));

        }
    }
}
