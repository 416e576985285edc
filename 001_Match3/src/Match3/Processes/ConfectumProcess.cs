/*
 * Logic process that sets a timer of 100 and hands its prebuilt visual process the timer's
 * duration plus ForceComplete, so the visual side can end the process early.
 */
using LoadableContent;
using LoadableContent.Confectum;
using LoadableContent.Confectum.UI;

namespace Match3.Processes
{
    public class ConfectumProcess : LogicProcessBase
    {
        private readonly ConfectumVisualProcess _visual;
        
        public ConfectumProcess(GameSession session, ConfectumModel model)
        {
            SetTimer(100);

            _visual = new ConfectumVisualProcess(session, model, ProcessTimer.Duration, ForceComplete);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return _visual;
        }
    }
}
