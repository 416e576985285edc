using UI;

namespace Welrafen.MCMU.UI
{
    /// <summary>
    /// A see-through screen over everything that takes every tap while the game waits on something outside it
    /// (a purchase, a Facebook login); shown and hidden by ShowBlockUIEvent.
    /// </summary>
    public class BlockerUI : UiBase, IAlwaysVisibleUI, IRaycastBlocker
    {
    }
}
