namespace UI
{
    /// <summary>The hint shown while a trick waits for its target on the board; it takes no clicks itself.</summary>
    public class Match3TrickUsageHintUI : UiBase
    {
        public void Initialize()
        {
            SetInteractable(false);
        }
    }
}
