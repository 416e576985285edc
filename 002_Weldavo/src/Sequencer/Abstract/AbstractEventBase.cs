using Weldavo.Sequencer.Interpreters;

namespace Weldavo.Sequencer.Abstract
{
    /// <summary>
    /// One step of a sequence: describes what should happen; its interpreter makes it happen on the frame loop.
    /// </summary>
    public abstract class AbstractEventBase
    {
        /// <summary>How a group plays an event: waiting for it, or alongside the next ones.</summary>
        public enum PlayEventType
        {
            Sequence,
            Parallel
        }

        public PlayEventType PlayLike { get; set; }

        /// <summary>True for events that show nothing (they only fill a place in the sequence).</summary>
        public bool IsNonVisual { get; protected set; }

        public abstract InterpreterBase GetInterpreter();
    }
}
