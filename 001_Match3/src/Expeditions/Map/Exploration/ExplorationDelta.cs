/*
 * Holds a list of visibility changes, each naming a position with its old and new VisibilityState.
 */
using System.Collections.Generic;

namespace Expeditions.Map.Exploration
{
    public class ExplorationDelta
    {
        public readonly List<Delta> List = new List<Delta>();

        /// <summary>
        /// Its fields are readonly and are set only by the constructor.
        /// </summary>
        public struct Delta
        {
            public readonly GridPosition Position;
            public readonly VisibilityState From;
            public readonly VisibilityState To;

            public Delta(GridPosition position, VisibilityState from, VisibilityState to)
            {
                Position = position;
                From = from;
                To = to;
            }
        }
    }
}
