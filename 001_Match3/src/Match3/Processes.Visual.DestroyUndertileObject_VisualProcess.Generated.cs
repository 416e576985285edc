/*
 * Destroys an undertile object's game object on entry and does nothing on update or exit.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DestroyUndertileObject_VisualProcess : VisualProcessBase
    {
        private readonly UndertileObject _undertileObject;

        public DestroyUndertileObject_VisualProcess(UndertileObject undertileObject, int duration) : base(duration)
        {
            _undertileObject = undertileObject;
        }

        protected override void DoOnEnter()
        {
            // Uses Object.Destroy, not the resource cache that the tornado and wax visuals return
            // their objects to.
            Object.Destroy(_undertileObject.GameObject);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
