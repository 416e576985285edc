/*
 * One selectable avatar tile that shows the avatar sprite. It wraps a toggle proxy so the list can
 * set its state and react to selection.
 */
using Weldavo.Core;
using Weldavo.Core.ComponentProxy.Common.Toggle;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Profile.Avatar
{
    public class AvatarView : MonoBehaviour, IToggable
    {
        public Avatar Model;
        public Image Icon;
        public ToggleComponentProxy Toggle;

        public System.Action<Avatar> OnSelect;

        public virtual void Initialize(Avatar avatar)
        {
            Model = avatar;
            Icon.sprite = avatar.Sprite;
        }

        public bool IsSelected()
        {
            return Toggle.Component.IsSelected();
        }

        public void SetValue(bool state)
        {
            Toggle.Component.SetValueSilent(state);
        }

        public void SetValueSilent(bool state)
        {
            SetValue(state);
        }

        public void SetOnValueChanged(UnityEngine.UI.Toggle.ToggleEvent toggleEvent)
        {
            // The proxy's own change event is turned off and replaced by a new event. The new
            // event forwards to the given one and also plays a button click sound on every change.
            Toggle.UseOnChangedEvent = false;

            var newEvent = new UnityEngine.UI.Toggle.ToggleEvent();
            newEvent.AddListener(toggleEvent.Invoke);
            newEvent.AddListener(state => Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.PlaySound(AudioClipName.button_click, 1f)));
            
            Toggle.Component.SetOnValueChanged(newEvent);
        }

        /// <summary>
        /// Flips the toggle, then reports the model to OnSelect, which AvatarList uses to update
        /// its selection. With no subscriber nothing is reported.
        /// </summary>
        public virtual void Select()
        {
            Toggle.Invert();
            OnSelect?.Invoke(Model);
        }
    }
}
