/*
 * Cloud kinds; None is explicitly 0, so a default value means no cloud.
 */
namespace Expeditions.Map.Exploration
{
    public enum CloudType
    {
        None = 0,
        Small,
        Medium,
        Big,
        Blocked
    }
}
