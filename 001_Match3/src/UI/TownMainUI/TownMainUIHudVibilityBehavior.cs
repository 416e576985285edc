/*
 * Immutable holder of one Visible flag, fixed at construction.
 */
using Weldavo.Core;

namespace UI.TownMainUI
{
    public class TownMainUIHudVibilityBehavior
    {
        public readonly bool Visible;

        public TownMainUIHudVibilityBehavior(bool visible)
        {
            Visible = visible;
        }
    }
}
