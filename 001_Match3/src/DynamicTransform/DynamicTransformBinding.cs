/*
 * Pairs screen data with the transform data to apply on that screen.
 */
using System;

namespace DynamicTransform
{
    [System.Serializable]
    public class DynamicTransformBinding
    {
        public ScreenData ScreenData;
        public DynamicTransformData TransformData;

        public override bool Equals(object obj)
        {
            var binding = obj as DynamicTransformBinding;

            // Two bindings count as equal when their screen coefficients differ by less than 0.01,
            // so 1.775 and 1.78 are equal.
            return binding != null && Math.Abs(binding.ScreenData.Coefficient - ScreenData.Coefficient) < 0.01f;
        }
   }
}
