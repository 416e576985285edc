/*
 * Calls a tick handler a fixed number of times and pauses for the interval after each call,
 * including the last.
 */
using MEC;
using System;
using System.Collections.Generic;
using Weldavo.Core.Helpers;

namespace Weldavo.Sequencer.Interpreters
{
    using Timing = MEC.Timing;

    internal class Iterator : InterpreterBase
    {
        private readonly int _i;
        private readonly float _interval;
        private readonly Action<int> _onTick;
        public Iterator(int i, float interval, Action<int> onTick)
        {
            _i = i;
            _interval = interval;
            _onTick = onTick;
        }
        public override IEnumerator<float> Interpretate()
        {
            // Example: _i 3 and interval 0.5 give ticks 0, 1 and 2 over 1.5 seconds, and zero or
            // negative _i gives none.
            for (int i = 0; i < _i; i++)
            {
                _onTick(i);
                yield return Timing.WaitForSeconds(_interval);
            }
        }
    }
}
