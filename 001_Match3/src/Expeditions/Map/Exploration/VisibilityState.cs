/*
 * Visibility states with None first, so a default value reads as None.
 */
namespace Expeditions.Map.Exploration
{
    public enum VisibilityState
    {
        None,
        StartPosition,
        NoClouds,
        SoftOccupied,
        Occupied,
        Visible,
        Available,
        SubVisible,
        Hidden,
        Invisible
    }
}
