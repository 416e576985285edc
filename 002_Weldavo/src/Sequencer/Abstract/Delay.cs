/*
 * Sequencer event holding a duration in Time, and GetInterpreter wraps this same instance in the
 * interpreter-side Delay.
 */
using Weldavo.Sequencer.Interpreters;

namespace Weldavo.Sequencer.Abstract
{
    internal class Delay : AbstractEventBase
    {
        public Delay(float time)
        {
            Time = time;
        }

        public float Time { get; set; }


        public override InterpreterBase GetInterpreter()
        {
            return new Weldavo.Sequencer.Interpreters.Delay(this);
        }
    }
}
