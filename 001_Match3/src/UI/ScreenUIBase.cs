namespace UI
{
    public class ScreenUIBase : UiBase
    {
        public virtual void Initialize()
        {
        }
    }
}
