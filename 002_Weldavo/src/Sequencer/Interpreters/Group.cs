/*
 * Runs the interpreters of a group event one after another, and each child's PlayLike value
 * decides whether the group waits for it. Sequence children are awaited in place, and every other
 * child is started detached. Parallel children are also counted in a shared YieldWaiter, which the
 * group may wait on once its loop ends.
 */
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using MEC;
using System;
using System.Collections.Generic;
using System.Linq;
using GroupClass = Weldavo.Sequencer.Abstract.Group;

namespace Weldavo.Sequencer.Interpreters
{
	using Timing = MEC.Timing;

	internal class Group : InterpreterBase
	{
		private readonly GroupClass _group;

		private List<InterpreterBase> _interpreters;
		public Group(GroupClass group)
		{
			_group = group;

			// Applies the group's own play type, which the list constructor leaves untouched.
			As(_group.PlayLike);
		}

		public Group(List<InterpreterBase> interpreters)
		{
			_interpreters = interpreters;
		}

		private static List<InterpreterBase> SelectFromEvents(GroupClass group)
		{
			return group.Events
				.Select(i => i.GetInterpreter()?.As(i.PlayLike))
				.Where(i => i != null)
				.ToList();
		}

		public override IEnumerator<float> Interpretate()
		{
			if (_group != null)
			{
				// Rebuilt on every run from the group's events, dropping events whose
				// GetInterpreter returns null.
				_interpreters = SelectFromEvents(_group);
			}

			var yieldWaiter = new YieldWaiter();
            foreach (var interpreter in _interpreters)
            {
            	var playType = interpreter.PlayLike;
            	switch (playType)
            	{
            		case GroupClass.PlayEventType.Sequence:
            			yield return Timing.WaitUntilDone(Timing.RunCoroutine(interpreter.Interpretate()));
            			break;
            		default:
            		{
            			if (playType == GroupClass.PlayEventType.Parallel)
            				yieldWaiter.Increase();

						yield return Timing.WaitUntilDone(Timing.RunCoroutine(AsyncLocal(interpreter, () =>
						{
							if (playType == GroupClass.PlayEventType.Parallel)
								yieldWaiter.Descrease();
						})));
						break;
            		}
            	}
            }

            // Only a group that is itself Sequence or Parallel waits on the counter, and other
            // types return while Parallel children may still be running.
            if (PlayLike == GroupClass.PlayEventType.Sequence || PlayLike == GroupClass.PlayEventType.Parallel)
            {
	            yield return Timing.WaitUntilDone(Timing.RunCoroutine(yieldWaiter.WaitAsFloat()));
            }
            yield break;
			

			// Starts the child and returns at once, so the caller's wait ends without waiting for
			// the child, and the callback fires only after the child finishes.
			IEnumerator<float> AsyncLocal(InterpreterBase interpreter, Action callback)
			{
				Timing.RunCoroutine(AsyncLocal2(interpreter, callback));
				yield break;

				IEnumerator<float> AsyncLocal2(InterpreterBase interpreter, Action callback)
				{
					yield return Timing.WaitUntilDone(Timing.RunCoroutine(interpreter.Interpretate()));
					callback();
					yield break;
				}
			}
		}
	}
}
