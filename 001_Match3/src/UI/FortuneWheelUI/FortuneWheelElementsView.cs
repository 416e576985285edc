/*
 * Spreads the sector views evenly about Z. With 8 instances, view i turns i * 45 degrees. With
 * none, the loop never runs, so there is no division.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.FortuneWheelUI
{
    public class FortuneWheelElementsView : FortuneWheelElementsViewBase
    {
        [Button]
        public void SetRotations()
        {
            for (int i = 0; i < Instances.Count; i++)
            {
                Instances[i].transform.localEulerAngles = new Vector3(0, 0, i * (360f / Instances.Count));
            }
        }
    }
}
