/*
 * Logic process with only a timer of the given duration and no visual part.
 */
namespace Match3.Processes
{
    public class RootProcess : LogicProcessBase
    {
        public RootProcess(float duration)
        {
            SetTimer(duration);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
