/*
 * One friend row with a name label, an avatar loaded from the friend's id and avatar URI, and a
 * toggle reached through a proxy. The list view calls SetOnValueChanged to attach its handler, and
 * a click sound is added on top of it.
 */
using Weldavo.Core;
using Weldavo.Core.ComponentProxy.Common.Toggle;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.Managers.Social;
using Events.UIEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AskUI
{
    public class ToggleFBUsersView : MonoBehaviour, IToggable
    {
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private AvatarLoader _avatar;
        [SerializeField] private ToggleComponentProxy _toggleProxy;
        /// <summary>
        /// Public so that FBFriendsUIBase.GetSelectedUsers can read the user behind each selected
        /// row.
        /// </summary>
        public FBUser fbUser;

        
        public void SetName(string userName)
        {
            _name.text = userName;
        }

        public void SetFBUser(FBUser fbuser, string localeTextFormat = null)
        {
            fbUser = fbuser;

            // When a locale format is given, the first name is formatted into that localized text;
            // otherwise the bare first name is shown.
            if (!string.IsNullOrEmpty(localeTextFormat))
            {
                _name.text = LocaleManager.Instance.GetText(localeTextFormat, fbuser.FirstName);
            }
            else
            {
                _name.text = fbuser.FirstName;
            }

            _avatar.LoadAvatarPicture(fbuser.Id, fbuser.GetAvatarUri());
        }

        /// <summary>
        /// SetValue and SetValueSilent both set the value silently, so neither one fires the change
        /// handlers.
        /// </summary>
        public void SetValue(bool state)
        {
            _toggleProxy.Component.SetValueSilent(state);
        }

        public void SetValueSilent(bool state)
        {
            _toggleProxy.Component.SetValueSilent(state);
        }

        public void SetOnValueChanged(Toggle.ToggleEvent toggleEvent)
        {
            // The proxy's own change event is turned off, and a fresh ToggleEvent invokes the
            // caller's event first and then OnToggle for the sound.
            _toggleProxy.UseOnChangedEvent = false;
            
            Toggle.ToggleEvent toggle = new Toggle.ToggleEvent();
            toggle.AddListener(toggleEvent.Invoke);
            toggle.AddListener(OnToggle);
            _toggleProxy.Component.SetOnValueChanged(toggle);
        }
        
        private void OnToggle(bool state)
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1));
        }

        /// <summary>
        /// The component is reset and then forced on, so a reset row counts as selected.
        /// </summary>
        public void Reset()
        {
            _toggleProxy.Component.ResetComponent();
            _toggleProxy.Component.MainComponent.isOn = true;
        }

        public bool IsSelected()
        {
            return _toggleProxy.Component.IsSelected();
        }
    }
}
