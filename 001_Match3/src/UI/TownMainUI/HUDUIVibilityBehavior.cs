/*
 * Immutable holder of a single visibility flag, fixed when the object is constructed.
 */
namespace UI.TownMainUI
{
    public class HUDUIVibilityBehavior
    {
        public readonly bool Visible;

        public HUDUIVibilityBehavior(bool visible)
        {
            Visible = visible;
        }
    }
}
