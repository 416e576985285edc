/*
 * An inspector button feeds a hand-edited MessengerModel into a MessengerUI to preview its layout.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.MessengerUI
{
    public class MessengerUITest : MonoBehaviour
    {
        public MessengerModel Data;
        public MessengerUI View;

        [Button]
        public void Test()
        {
            View.Initialize(Data);
        }

        [Button]
        public void Clear()
        { }
    }
}
