using System.Collections.Generic;
using DelayClass = Weldavo.Sequencer.Abstract.Delay;

namespace Weldavo.Sequencer.Interpreters
{
	internal class Delay : InterpreterBase
	{
		private readonly DelayClass _delay;

		public Delay(DelayClass delay)
		{
			_delay = delay;
		}

		public override IEnumerator<float> Interpretate()
		{
			yield return MEC.Timing.WaitForSeconds(_delay.Time);
		}
	}
}
