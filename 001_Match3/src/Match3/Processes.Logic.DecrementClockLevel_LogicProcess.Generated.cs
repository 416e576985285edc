/*
 * Lowers a clock chip's level over a fixed half-second timer and shows the level returned by
 * DecrementLevel on the chip's game object.
 */
#nullable enable

namespace Match3
{
    public class DecrementClockLevel_LogicProcess : LogicProcessBase
    {
        private readonly ChipModelClockRoot _model;
        private int _newLevel;

        public DecrementClockLevel_LogicProcess(ChipModelClockRoot model)
        {
            _model = model;
            SetTimer(0.5f);
        }

        protected override void DoOnEnter()
        {
            _newLevel = _model.DecrementLevel();
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // _newLevel is only filled in by DoOnEnter, so this must follow entry.
            return new DecrementClockLevelProcess_VisualProcess(_model.GameObject, _newLevel, ProcessTimer.Duration);
        }
    }
}
