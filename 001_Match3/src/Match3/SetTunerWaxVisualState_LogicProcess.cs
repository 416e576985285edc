/*
 * Immediate process with no logic work of its own. It passes the wax piece and the wanted active
 * flag to a visual process, which shows or hides the wax object.
 */
namespace Match3
{
    public class SetTunerWaxVisualState_LogicProcess : ImmidiateProcessBase
    {
        private readonly TunerWax _tunerWax;

        private readonly bool _isActive;

        public SetTunerWaxVisualState_LogicProcess(TunerWax tunerWax, bool isActive)
        {
            _tunerWax = tunerWax;
            _isActive = isActive;
        }

        protected override void DoOnEnter()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SetTunerWaxVisualState_VisualProcess(_tunerWax, _isActive, ProcessTimer.Duration);
        }
    }
}
