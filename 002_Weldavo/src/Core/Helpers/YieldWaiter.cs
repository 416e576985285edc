using System.Collections.Generic;

namespace Weldavo.Core.Helpers
{
    /// <summary>
    /// Counts running jobs: each started job increases the count, each finished one decreases it;
    /// WaitAsFloat (a MEC coroutine) ends once the count is back to zero.
    /// </summary>
    public class YieldWaiter
    {
        private int _count;

        public void Increase()
        {
            _count++;
        }

        public void Descrease()
        {
            if (_count > 0)
            {
                _count--;
            }
        }

        public IEnumerator<float> WaitAsFloat()
        {
            while (_count > 0)
            {
                yield return MEC.Timing.WaitForOneFrame;
            }
        }
    }
}
