/*
 * Declares the three story quest states, with Unavailable as the zero default.
 */
namespace UI.Stories.LoadingUI.Items
{
    public enum StoriesQuestState
    {
        Unavailable = 0,
        Available = 1,
        Completed = 2
    }
}
