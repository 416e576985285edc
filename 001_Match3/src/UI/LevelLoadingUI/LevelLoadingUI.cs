namespace UI.LevelLoadingUI
{
    // The loading screen shown while a level or the town loads; the event chain hides it when an entry asks.
    public class LevelLoadingUI : ScreenUIBase
    {
    }
}
