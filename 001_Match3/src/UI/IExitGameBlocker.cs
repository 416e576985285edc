namespace UI
{
    /// A screen during which the back button does not offer to exit the game.
    public interface IExitGameBlocker
    {
    }
}
