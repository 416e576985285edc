/*
 * Event that collects child events in insertion order and hands itself to the interpreter-side
 * Group.
 */
using System.Collections.Generic;
using Weldavo.Sequencer.Interpreters;

namespace Weldavo.Sequencer.Abstract
{
    internal class Group : AbstractEventBase
    {
        private readonly List<AbstractEventBase> _events = new List<AbstractEventBase>();

        public Group() { }
        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes made through either
        /// reference are seen by both.
        /// </summary>
        public Group(List<AbstractEventBase> events)
        {
            _events = events;
        }
        public Group(AbstractEventBase eventBase)
        {
            Add(eventBase);
        }

        public List<AbstractEventBase> Events => _events;

        /// <summary>
        /// Returns this so adds can be chained, for example new Group(a).Add(b).Add(c) holds a, b,
        /// c in that order.
        /// </summary>
        public Group Add(AbstractEventBase eventBase)
        {
            _events.Add(eventBase);
            return this;
        }

        public override InterpreterBase GetInterpreter()
        {
            return new Weldavo.Sequencer.Interpreters.Group(this);
        }
    }
}
