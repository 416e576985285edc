/*
 * Immediate process with no logic work that only starts a visual process to display the given hint
 * on the board.
 */
namespace Match3
{
    public class ShowHint_LogicProcess : ImmidiateProcessBase
    {
        private readonly Hint _hint;

        // constructors
        public ShowHint_LogicProcess(Hint hint)
        {
            _hint = hint;
        }

        // override methods
        protected override void DoOnEnter()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ShowHint_VisualProcess(_hint, ProcessTimer.Duration);
        }
    }
}
