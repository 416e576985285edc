/*
 * Pairs a grid position, fixed at construction, with a visibility state that can be changed later.
 */
using System;
using Expeditions.Map.Exploration;
using Object = UnityEngine.Object;

namespace Expeditions.Map
{
    [Serializable]
    public class VisibilityStateElement
    {
        public readonly GridPosition Position;
        public VisibilityState State;

        public VisibilityStateElement(GridPosition position, VisibilityState state)
        {
            Position = position;
            State = state;
        }
    }
}
