/*
 * Forwards IToggable calls to the proxied ToggleComponent and, when its instance is initialized,
 * hooks the serialized OnValueChanged event onto it unless code has supplied its own event.
 */
using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Toggle
{
    public class ToggleComponentProxy : ComponentProxy<ToggleComponent>, IToggable
    {
        /// <summary>
        /// Set to false by SetOnValueChanged and read only when the instance is initialized.
        /// </summary>
        public bool UseOnChangedEvent = true;
        public UnityEngine.UI.Toggle.ToggleEvent OnValueChanged = new UnityEngine.UI.Toggle.ToggleEvent();

        IToggable ToggableImplementation
        {
            get {return Component;}
        }
        #region required

        public bool IsSelected()
        {
            return ToggableImplementation.IsSelected();
        }

        public void SetValue(bool state)
        {
            ToggableImplementation.SetValue(state);
        }

        public void SetValueSilent(bool state)
        {
            ToggableImplementation.SetValueSilent(state);
        }

        public void SetOnValueChanged(UnityEngine.UI.Toggle.ToggleEvent toggleEvent)
        {
            // Turning the flag off keeps a later OnInitInstance from replacing the event passed
            // here with the serialized one.
            UseOnChangedEvent = false;
            ToggableImplementation.SetOnValueChanged(toggleEvent);
        }
        #endregion

        protected override void OnInitInstance()
        {
            base.OnInitInstance();

            if (UseOnChangedEvent)
            {
                Component.SetOnValueChanged(OnValueChanged);
            }
        }

        protected override void OnDeinitInstance()
        {
            base.OnDeinitInstance();
            Component.SetOnValueChanged(null);
        }
    }
}
