/*
 * Wraps CoroutinesTimers.TimerTickAsFlaot as a sequencer step. The per-tick handler, duration and
 * optional end callback are handed over unchanged, and the step lasts until that timer coroutine
 * completes.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Helpers;

namespace Weldavo.Sequencer.Interpreters
{
	internal class TickTimer : InterpreterBase
    {
        private readonly Action<float> _perTick;
        private readonly float _time;
        private readonly Action _callback;
        public TickTimer(Action<float> perTick, float time, Action callback = null)
        {
            _perTick = perTick;
            _time = time;
            _callback = callback;
        }

        public override IEnumerator<float> Interpretate()
        {
            yield return MEC.Timing.WaitUntilDone(MEC.Timing.RunCoroutine(CoroutinesTimers.TimerTickAsFlaot(_perTick, _time, _callback)));
        }
    }
}
