/*
 * Serializable wrapper for the aspect coefficient that DynamicTransformContainer matches bindings
 * against.
 */
using System;
using UnityEngine;

namespace DynamicTransform
{
    [Serializable]
    public class ScreenData
    {
        public float Coefficient;

        public ScreenData()
        {
        }

        public ScreenData(float coefficient)
        {
            Coefficient = coefficient;
        }
    }
}
