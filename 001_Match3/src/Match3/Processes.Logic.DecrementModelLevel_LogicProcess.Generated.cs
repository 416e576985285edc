/*
 * Lowers a multi-level chip model's level over a half-second timer and passes both the old and the
 * new level to the visual.
 */
#nullable enable

namespace Match3
{
    public class DecrementModelLevel_LogicProcess : LogicProcessBase
    {
        private readonly ChipModelMultiLevelBase _model;
        private int _newLevel;
        private int _oldLevel;

        public DecrementModelLevel_LogicProcess(ChipModelMultiLevelBase model)
        {
            _model = model;
            SetTimer(0.5f);
        }

        protected override void DoOnEnter()
        {
            // Read before DecrementLevel so the visual can pick the destroy effect of the level
            // being lost.
            _oldLevel = _model.Level;
            _newLevel = _model.DecrementLevel();
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new DecrementModelLevel_VisualProcess(_model.GameObject, _oldLevel, _newLevel, ProcessTimer.Duration);
        }
    }
}
