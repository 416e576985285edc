namespace Assets.Scripts.UI.Widgets
{
    /// <summary>A widget of the town's HUD: a UI element that is shown while its feature is on.</summary>
    public abstract class WidgetBase : UiBase
    {
        public virtual void SetState(bool state)
        {
            gameObject.SetActive(state);
        }
    }
}
