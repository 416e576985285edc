/*
 * Raises a multi-level chip model by one step over half a second and shows the change. The logic
 * process records the level before the increment and the level IncrementLevel returns. The visual
 * process plays the old level's destroy animation on the object's linker, then switches the linker
 * to the new level.
 */
using UnityEngine;

namespace Match3
{
    public class IncrementModelLevel_LogicProcess : LogicProcessBase
    {
        private readonly ChipModelMultiLevelBase _model;
        private int _newLevel;
        private int _oldLevel;

        public IncrementModelLevel_LogicProcess(ChipModelMultiLevelBase model)
        {
            _model = model;
            SetTimer(0.5f);
        }

        protected override void DoOnEnter()
        {
            // Read before IncrementLevel so the visual can animate the level being left.
            _oldLevel = _model.Level;
            _newLevel = _model.IncrementLevel();
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new IncrementModelLevel_VisualProcess(_model.GameObject, _newLevel, _oldLevel, ProcessTimer.Duration);
        }
    }

    public class IncrementModelLevel_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly int _newLevel;
        private readonly int _oldLevel;

        public IncrementModelLevel_VisualProcess(GameObject go, int newLevel, int oldLevel, int duration) : base(duration)
        {
            _go = go;
            _newLevel = newLevel;
            _oldLevel = oldLevel;
        }

        protected override void DoOnEnter()
        {
            var linker = _go.GetComponent<MultiLevelObjectLinker>();
            linker.PlayDestroyAnim(_oldLevel);
            linker.SetNewLevel(_newLevel);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
