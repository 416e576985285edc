/*
 * Event carrying an object to log, and GetInterpreter passes this instance to the interpreter-side
 * Log.
 */
using Weldavo.Sequencer.Interpreters;
using JetBrains.Annotations;

namespace Weldavo.Sequencer.Abstract
{
    internal class Log : AbstractEventBase
    {
        /// <summary>
        /// NotNull only informs code analyzers, and a null argument is not rejected at runtime.
        /// </summary>
        public Log([NotNull] object obj)
        {
            Obj = obj;
        }

        public object Obj { get; set; }

        public override InterpreterBase GetInterpreter()
        {
            return new Interpreters.Log(this);
        }
    }
}
