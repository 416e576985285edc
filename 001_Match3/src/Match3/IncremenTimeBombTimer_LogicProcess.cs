/*
 * Adds a value to a time bomb's timer, then has the time bomb manager re-evaluate its exploded
 * state. A zero-duration visual process shows the new counter.
 */
using UnityEngine;

namespace Match3
{
    public class IncremenTimeBombTimer_LogicProcess : ImmidiateProcessBase
    {
        private readonly ChipModelTimeBomb _model;

        private readonly int _incrementVal;

        public IncremenTimeBombTimer_LogicProcess(ChipModelTimeBomb model, int val)
        {
            _model = model;
            _incrementVal = val;
        }

        protected override void DoOnEnter()
        {
            _model.IncrementTimer(_incrementVal);
            M3Core.Instance.TimeBombManager.UpdateHasExploded();
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // The int timer is copied here, so later changes to the model are not reflected by
            // this visual.
            return new IncremenTimeBombTimer_VisualProcess(_model.GameObject, _model.Timer);
        }
    }

    public class IncremenTimeBombTimer_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly int _newVal;

        public IncremenTimeBombTimer_VisualProcess(GameObject go, int newVal) : base(0)
        {
            _go = go;
            _newVal = newVal;
        }

        protected override void DoOnEnter()
        {
            // Needs a TimeBombLinker on the bomb's object to show the number.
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
