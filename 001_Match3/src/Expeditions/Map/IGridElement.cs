/*
 * Grid elements are equatable with each other and report a clicked GridPosition.
 */
using System;

namespace Expeditions.Map
{
    public interface IGridElement : IEquatable<IGridElement>
    {
        GridPosition ClickedGridElement();
    }
}
