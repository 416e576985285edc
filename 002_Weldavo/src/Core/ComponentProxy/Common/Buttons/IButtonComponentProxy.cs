namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    public interface IButtonComponentProxy
    {
        ButtonComponent GetButtonComponent();

        void SetInteractable(bool state);
    }
}
