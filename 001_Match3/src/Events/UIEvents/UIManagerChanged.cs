namespace Events.UIEvents
{
    public class UIManagerChanged : UIEventBase
    {
        public readonly int VisibleWindowsCount;

        public UIManagerChanged(int visibleWindowsCount)
        {
            VisibleWindowsCount = visibleWindowsCount;
        }
    }
}
