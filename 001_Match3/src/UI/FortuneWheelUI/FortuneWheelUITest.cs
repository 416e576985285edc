/*
 * Inspector helper whose button fills the referenced window's sector views from the serialized
 * models, without starting a spin.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.FortuneWheelUI
{
    public class FortuneWheelUITest : MonoBehaviour
    {
        public FortuneWheelModel Data;
        public FortuneWheelUI View;

        [Button]
        public void Test()
        {
            View.ElementsView.Set(Data.Elements);
        }
    }
}
