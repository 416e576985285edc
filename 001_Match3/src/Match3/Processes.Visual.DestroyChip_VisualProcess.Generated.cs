/*
 * Destroys the chip's game object at the start of the visual. This is the object the logic process
 * captured before clearing the cell's chip.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DestroyChip_VisualProcess : VisualProcessBase
    {
        private readonly GameObject go;

        public DestroyChip_VisualProcess(GameObject go, int duration) : base(duration)
        {
            this.go = go;
        }

        protected override void DoOnEnter()
        {
            Object.Destroy(go);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
