namespace UI
{
    /// A screen that stays on top of the others and is not counted among the visible windows.
    public interface IAlwaysVisibleUI
    {
    }
}
