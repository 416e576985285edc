namespace Weldavo.Core.ComponentProxy.Common.Toggle
{
    public partial class ToggleComponent
    {
        public bool IsSelected()
        {
            return MainComponent.isOn;
        }

        public void SetValue(bool state)
        {
            MainComponent.isOn = state;

            if (MainComponentProxy != null)
            {
                MainComponentProxy.Component.SetValue(state);
            }
        }

        public void SetOnValueChanged(UnityEngine.UI.Toggle.ToggleEvent toggleEvent)
        {
            MainComponent.onValueChanged = toggleEvent ?? new UnityEngine.UI.Toggle.ToggleEvent();
        }

        public void ResetComponent()
        {
            ResetComponent(false);
        }

        public void SetToggleGroup(UnityEngine.UI.ToggleGroup group)
        {
            MainComponent.group = group;
        }
    }
}
