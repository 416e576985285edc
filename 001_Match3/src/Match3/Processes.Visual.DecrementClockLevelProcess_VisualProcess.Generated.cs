/*
 * Sets the clock object's displayed state to the new level on entry through its ClockLinker.
 * Update and exit do nothing.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DecrementClockLevelProcess_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly int _newLevel;

        public DecrementClockLevelProcess_VisualProcess(GameObject go, int newLevel, int duration) : base(duration)
        {
            _go = go;
            _newLevel = newLevel;
        }

        protected override void DoOnEnter()
        {
            // Expects the game object to carry a ClockLinker component.
            _go.GetComponent<ClockLinker>().SetState(_newLevel);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
