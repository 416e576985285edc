/*
 * Wraps caller-supplied delegates as an immediate logic process. The logic action runs on entry.
 * The optional enter, exit and per-update visual actions go to a CustomImmediate_VisualProcess,
 * whose length is the given duration in seconds converted to frames.
 */
#nullable enable

using System;

namespace Match3
{
    public class CustomImmediate_LogicProcess : ImmidiateProcessBase
    {
        private readonly Action _logicAction;
        private readonly Action _visualEnterAction;
        private readonly Action _visualExitAction;
        private readonly Action<float> _visualUpdateAction;
        private readonly float _visualDuration;

        public CustomImmediate_LogicProcess(Action logicAction, Action visualEnterAction = null, Action visualExitAction = null, Action<float> visualUpdateAction = null, float visualDuration = 0f)
        {
            _logicAction = logicAction;
            _visualEnterAction = visualEnterAction;
            _visualExitAction = visualExitAction;
            _visualDuration = visualDuration;
            _visualUpdateAction = visualUpdateAction;
        }

        protected override void DoOnEnter()
        {
            CustomExtensions.CallSafe(_logicAction);
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // Seconds are converted to frames here because the visual process takes an int frame
            // count. For example, the default visualDuration of 0 is passed on as TimeToFrames(0).
            return new CustomImmediate_VisualProcess(_visualEnterAction, _visualExitAction, _visualUpdateAction, FrameManager.TimeToFrames(_visualDuration));
        }
    }
}
