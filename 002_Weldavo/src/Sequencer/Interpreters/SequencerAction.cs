/*
 * Runs a plain action once, skipping a null one, and finishes in the same step so a sequence moves
 * straight on.
 */
using System;
using System.Collections.Generic;

namespace Weldavo.Sequencer.Interpreters
{
	internal class SequencerAction : InterpreterBase
    {
        private readonly Action _action;
        public SequencerAction(System.Action action)
        {
            _action = action;
        }
        public override IEnumerator<float> Interpretate()
        {
	        _action?.Invoke();
	        yield break;
        }
    }
}
