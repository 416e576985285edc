/*
 * Declares the three level button states, numbered zero to two, with Unavailable as the default.
 */
namespace UI.Common.Buttons.LevelButton
{
    public enum LevelButtonState
    {
        Unavailable = 0,
        Active = 1,
        Passed = 2
    }
}
