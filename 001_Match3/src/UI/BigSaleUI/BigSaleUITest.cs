/*
 * Test helper that initializes a BigSaleUI either with serialized data or with a default model
 * whose counts and timer are all zero.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.BigSaleUI
{
    public class BigSaleUITest : MonoBehaviour
    {
        public BigSaleUI View;
        public BigSaleUIModel Data;
        
        [Button]
        public void Test()
        {
            View.Initialize(Data);
        }

        public void Clear()
        {
            View.Initialize(new BigSaleUIModel());
        }
    }
}
