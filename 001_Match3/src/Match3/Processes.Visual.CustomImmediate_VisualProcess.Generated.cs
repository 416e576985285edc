/*
 * Runs caller-supplied delegates as a visual process, each through CallSafe: the enter action on
 * entry, the update action on each update with the current Progress, and the exit action on exit.
 */
#nullable enable

using System;

namespace Match3
{
    public class CustomImmediate_VisualProcess : VisualProcessBase
    {
        private readonly Action _enterAction;
        private readonly Action _exitAction;
        private readonly Action<float> _updateAction;

        public CustomImmediate_VisualProcess(Action enterAction, Action exitAction, Action<float> updateAction, int duration) : base(duration)
        {
            _enterAction = enterAction;
            _exitAction = exitAction;
            _updateAction = updateAction;
        }

        protected override void DoOnEnter()
        {
            CustomExtensions.CallSafe(_enterAction);
        }

        public override void OnUpdate()
        {
            // Progress is the only data the update delegate receives.
            CustomExtensions.CallSafe(_updateAction, Progress);
        }

        public override void OnExit()
        {
            CustomExtensions.CallSafe(_exitAction);
        }
    }
}
