using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>
    /// The proxy of a button prefab: clicks of the instance's button come out as OnClick, and the caption and the
    /// interactable state given to the proxy stand on the instance (also on one made later).
    /// </summary>
    public class ButtonComponentProxyBase<T> : ComponentProxy<T>, IButtonComponentProxy, ITextable where T : ButtonComponent
    {
        public Button.ButtonClickedEvent OnClick = new Button.ButtonClickedEvent();

        private bool _interactable = true;

        public ButtonComponent GetButtonComponent()
        {
            return Component;
        }

        public void SetInteractable(bool state)
        {
            _interactable = state;

            if (IsInstanceExists() || IsComponentExists)
            {
                Component.SetInteractable(state);
            }
        }

        protected override void OnInitInstance()
        {
            base.OnInitInstance();

            var button = Component.GetButton();
            if (button != null)
            {
                button.onClick.AddListener(InvokeOnClick);
            }

            Component.SetInteractable(_interactable);
        }

        protected override void OnDeinitInstance()
        {
            var button = Component != null ? Component.GetButton() : null;
            if (button != null)
            {
                button.onClick.RemoveListener(InvokeOnClick);
            }

            base.OnDeinitInstance();
        }

        private void InvokeOnClick()
        {
            OnClick.Invoke();
        }

        ITextable TextableImplementation
        {
            get { return Component; }
        }

        #region ITextable Implementation

        public ITextable target
        {
            get { return TextableImplementation.target; }
        }

        public string text
        {
            get { return TextableImplementation.text; }
            set { TextableImplementation.text = value; }
        }

        public TMPro.TMP_FontAsset font
        {
            get { return TextableImplementation.font; }
            set { TextableImplementation.font = value; }
        }

        public float fontSize
        {
            get { return TextableImplementation.fontSize; }
            set { TextableImplementation.fontSize = value; }
        }

        public float fontSizeMin
        {
            get { return TextableImplementation.fontSizeMin; }
            set { TextableImplementation.fontSizeMin = value; }
        }

        public float fontSizeMax
        {
            get { return TextableImplementation.fontSizeMax; }
            set { TextableImplementation.fontSizeMax = value; }
        }

        public bool enableAutoSizing
        {
            get { return TextableImplementation.enableAutoSizing; }
            set { TextableImplementation.enableAutoSizing = value; }
        }

        #endregion
    }
}
