namespace Weldavo.Core.ComponentProxy.Common.Toggle
{
    public interface IToggable
    {
        bool IsSelected();

        void SetValue(bool state);

        void SetValueSilent(bool state);

        void SetOnValueChanged(UnityEngine.UI.Toggle.ToggleEvent toggleEvent);
    }
}
