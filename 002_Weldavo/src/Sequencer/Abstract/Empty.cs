/*
 * Placeholder event marked non-visual whose GetInterpreter returns null, so callers must handle a
 * missing interpreter.
 */
namespace Weldavo.Sequencer.Abstract
{
    internal class Empty : AbstractEventBase
    {
        public Empty()
        {
            IsNonVisual = true;
        }
        public override Interpreters.InterpreterBase GetInterpreter()
        {
            return null;
        }
    }
}
