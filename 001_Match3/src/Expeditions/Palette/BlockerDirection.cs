/*
 * Four diagonal blocker directions plus None, which is the default value.
 */
namespace Expeditions.Palette
{
    public enum BlockerDirection
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
