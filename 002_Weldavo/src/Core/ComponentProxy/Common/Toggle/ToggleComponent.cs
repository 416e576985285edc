/*
 * Adds silent value setting and listener clearing to a component wrapping a UI Toggle and an
 * optional proxy.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Toggle
{
    public partial class ToggleComponent : StadardComponent<UnityEngine.UI.Toggle,ToggleComponentProxy>, IToggable
    {
        public void SetValueSilent(bool state)
        {
            // Toggle.isOn invokes onValueChanged, so the event is swapped for an empty one while
            // the value changes, then restored so listeners stay attached.
            var callback = MainComponent.onValueChanged;
            MainComponent.onValueChanged = new UnityEngine.UI.Toggle.ToggleEvent();
            MainComponent.isOn = state;
            MainComponent.onValueChanged = callback;

            // The proxy's component gets the same value, also silently.
            if (MainComponentProxy != null)
            {
                MainComponentProxy.Component.SetValueSilent(state);
            }
        }

        public void ResetComponent(bool state)
        {
            Clear();
            SetValueSilent(state);
        }

        public void Clear()
        {
            var toggleEvent = new UnityEngine.UI.Toggle.ToggleEvent();
            SetOnValueChanged(toggleEvent);
        }
    }
}
