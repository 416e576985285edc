/*
 * Base for logic processes that run on a zero-length timer.
 */
namespace Match3
{
    public abstract class ImmidiateProcessBase : LogicProcessBase
    {
        protected ImmidiateProcessBase()
        {
            SetTimer(0);
        }
    }
}
