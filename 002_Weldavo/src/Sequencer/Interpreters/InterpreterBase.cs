using System.Collections.Generic;
using Weldavo.Sequencer.Abstract;

namespace Weldavo.Sequencer.Interpreters
{
	/// <summary>
	/// Plays one abstract event as a MEC coroutine (run it with Timing.RunCoroutine(interpreter.Interpretate())).
	/// </summary>
	public abstract class InterpreterBase
	{
		public AbstractEventBase.PlayEventType PlayLike { get; private set; }

		public InterpreterBase As(AbstractEventBase.PlayEventType playLike)
		{
			PlayLike = playLike;
			return this;
		}

		public abstract IEnumerator<float> Interpretate();
	}
}
