namespace UI
{
    /// A screen that blocks the input below it while visible.
    public interface IRaycastBlocker
    {
    }
}
