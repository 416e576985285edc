/*
 * An immediate process that does nothing on entry or exit and has no visual, since
 * CreateVisualProcess returns null.
 */
#nullable enable

namespace Match3
{
    public class EmptyProcess : ImmidiateProcessBase
    {
        public EmptyProcess()
        {
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase? CreateVisualProcess()
        {
            return null;
        }
    }
}
