/*
 * Three grid element states, with Empty first and so the default.
 */
namespace Expeditions.Map
{
    public enum GridElementState
    {
        Empty,
        Available,
        Unavailable
    }
}
