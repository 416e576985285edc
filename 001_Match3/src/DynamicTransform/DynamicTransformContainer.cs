/*
 * Stores local transform snapshots keyed by screen aspect coefficient and picks the one for a
 * given screen. CreateBinding captures a Transform's local values together with width divided by
 * height plus 0.01. GetBinding returns the last binding whose coefficient is at or below the
 * requested value. With Bindings in ascending coefficient order, that is the largest coefficient
 * not above it.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace DynamicTransform
{
    [CreateAssetMenu(menuName = "DynamicTransform/Data")]
    public class DynamicTransformContainer : ScriptableObject
    {
        public List<DynamicTransformBinding> Bindings = new List<DynamicTransformBinding>();
        
        public DynamicTransformBinding GetBinding(float coefficient)
        {
            return Bindings.Last(binding => binding.ScreenData.Coefficient <= coefficient);
        }

        public void Add(DynamicTransformBinding binding)
        {
            Bindings.Add(binding);
        }

        public DynamicTransformBinding CreateBinding(Transform transform, float width, float height)
        {
            ScreenData screenData = new ScreenData(GetCoefficient(width, height));
            DynamicTransformData transformData = new DynamicTransformData(transform);

            return new DynamicTransformBinding{ScreenData = screenData, TransformData = transformData};
        }
        
        public void TryAdd(DynamicTransformBinding binding)
        {
            // Returns early when First finds a binding that Equals the new one, so no duplicate is
            // added.
            if (Bindings.First(transformBinding => transformBinding.Equals(binding)) != null)
            {
                return;
            }
            
            Add(binding);
        }

        public float GetCoefficient(float width, float height)
        {
            // Example: 1080 wide by 1920 high gives 0.5625 + 0.01 = 0.5725.
            return width / height + 0.01f;
        }
    }
}
