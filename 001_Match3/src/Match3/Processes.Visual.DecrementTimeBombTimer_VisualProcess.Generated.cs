/*
 * Writes a time bomb's new timer value to its TimeBombLinker on entry. It has a duration of 0 and
 * does no work on update or exit.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DecrementTimeBombTimer_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly int _newVal;

        public DecrementTimeBombTimer_VisualProcess(GameObject go, int newVal) : base(0)
        {
            _go = go;
            _newVal = newVal;
        }

        protected override void DoOnEnter()
        {
            _go.GetComponent<TimeBombLinker>().SetValue(_newVal);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
