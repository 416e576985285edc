namespace UI
{
    /// <summary>
    /// The overlay shown over the board while the start boosters fly onto it: it stays over the other screens and
    /// keeps taps off the board until the boosters have landed and the start-boosters manager hides it.
    /// </summary>
    public class SpawnStartBoostersUI : UiBase, IAlwaysVisibleUI, IRaycastBlocker
    {
    }
}
