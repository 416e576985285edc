namespace Welrafen.Analytics
{
    /// <summary>
    /// A step of the player's first session (comics, dialogues, loading screen, first level); Value is the page or
    /// dialogue step where one was skipped.
    /// </summary>
    [System.Serializable]
    public class FirstSessionFunnelEvent : BaseAnalyticsEvent
    {
        public enum FirstSessionStep
        {
            ComicsFinished,
            ComicsSkipped,
            DialogStarted,
            DialogSkipped,
            DialogFinished,
            PlayButtonShown,
            FacebookButtonShown,
            PlayButtonPressed,
            StartLevelButtonShown,
            StartLevelPopupShown,
            FirstLevelPlayClicked,
            FirstLevelStarted,
            FirstLevelFinished
        }

        public string Step;
        public int? Value;

        public FirstSessionFunnelEvent(FirstSessionStep step, int? value = null)
        {
            Step = step.ToString();
            Value = value;
        }
    }
}
