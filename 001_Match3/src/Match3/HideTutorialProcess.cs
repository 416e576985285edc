/*
 * Zero-duration process with no visual that, when it exits, asks the tutorial manager to check
 * whether the given step should advance by timer.
 */
namespace Match3
{
    public class HideTutorialProcess : ImmidiateProcessBase
    {
        private readonly TutorialStep step;

        public HideTutorialProcess(TutorialStep step)
        {
            this.step = step;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            M3Core.Instance.TutorialManager.CheckNextStepByTimer(step);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
