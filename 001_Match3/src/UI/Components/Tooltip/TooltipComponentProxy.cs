using Weldavo.Core.ComponentProxy;

namespace UI.Components.Tooltip
{
    public class TooltipComponentProxy : ComponentProxy<TooltipBase>
    {
        public void Show()
        {
            Component.Show();
        }

        public void ForceHide()
        {
            Component.Hide(false);
        }
    }
}
