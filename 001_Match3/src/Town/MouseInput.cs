/*
 * A camera drag input whose hooks are empty, so it raises no drag events itself.
 */
using UnityEngine;

namespace Town
{
    // ReSharper disable once ArrangeTypeModifiers
    internal class MouseInput : CameraDragInput
    {
        public override void OnEnable()
        {
        }

        public override void Update()
        {
        }
    }
}
