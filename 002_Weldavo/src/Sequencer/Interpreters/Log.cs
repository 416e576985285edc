/*
 * Writes the Obj of a Log event to the Unity console and finishes in the same step without
 * waiting.
 */
using System.Collections.Generic;
using LogClass = Weldavo.Sequencer.Abstract.Log;

namespace Weldavo.Sequencer.Interpreters
{
	internal class Log : InterpreterBase
    {
		private readonly LogClass _log;
        public Log(LogClass log)
        {
			_log = log;
        }
        public override IEnumerator<float> Interpretate()
        {
			UnityEngine.Debug.Log(_log.Obj);
			yield break;
		}
    }
}
