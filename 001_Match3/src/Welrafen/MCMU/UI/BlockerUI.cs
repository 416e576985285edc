namespace Welrafen.MCMU.UI
{
    /// <summary>An empty screen over everything that takes every touch while the game waits (a login, a purchase).</summary>
    public class BlockerUI : global::UI.ScreenUIBase
    {
    }
}
