/*
 * Zero-duration logic process whose only effect is a highlight visual on one cell; the fast
 * variant gets duration 15 instead of 30, so it runs half as long.
 */
namespace Match3
{
    public class HighlightCell_LogicProcess : ImmidiateProcessBase
    {
        private readonly Cell cell;
        private readonly bool isFast;

        public HighlightCell_LogicProcess(Cell cell, bool isFast = false)
        {
            this.cell = cell;
            this.isFast = isFast;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new HighlightCell_VisualProcess(cell, isFast ? 15 : 30);
        }
    }
}
