using Weldavo.Core.ComponentProxy.Common.Buttons.States;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Fields;
using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>A button of a proxied prefab: its Button (MainComponent), its image, its caption and its states.</summary>
    public class ButtonComponent : StadardComponent<Button, ButtonComponentProxy>, ITextable
    {
        public MonoBehaviorField Image = new MonoBehaviorField();
        public MonoBehaviorField Textable = new MonoBehaviorField();
        public ButtonComponentStates States = new ButtonComponentStates();

        public override void OnValidate()
        {
            base.OnValidate();
            Image.ValidateField<UnityEngine.UI.Image>(gameObject, true);
            Textable.ValidateField<ITextable>(gameObject, true, this);
        }

        public Button GetButton()
        {
            return MainComponent;
        }

        public void SetOnClick(Button.ButtonClickedEvent onClick)
        {
            GetButton().onClick = onClick;
        }

        public void SetInteractable(bool state)
        {
            StateApplyCommand command = state
                ? new Interactable(States)
                : new NonInteractable(States);

            command.Apply(GetButton(), Image.Get<UnityEngine.UI.Image>(), Textable.Get<ITextable>());

            if (MainComponentProxy != null)
            {
                MainComponentProxy.SetInteractable(state);
            }
        }

        ITextable Text
        {
            get { return Textable.Get<ITextable>(); }
        }

        #region ITextable implementation

        public ITextable target
        {
            get { return Text; }
        }

        public string text
        {
            get { return Text != null ? Text.text : string.Empty; }
            set
            {
                if (Text != null)
                {
                    Text.text = value;
                }
            }
        }

        public TMPro.TMP_FontAsset font
        {
            get { return Text != null ? Text.font : default; }
            set
            {
                if (Text != null)
                {
                    Text.font = value;
                }
            }
        }

        public float fontSize
        {
            get { return Text != null ? Text.fontSize : 0; }
            set
            {
                if (Text != null)
                {
                    Text.fontSize = value;
                }
            }
        }

        public float fontSizeMin
        {
            get { return Text != null ? Text.fontSizeMin : 0; }
            set
            {
                if (Text != null)
                {
                    Text.fontSizeMin = value;
                }
            }
        }

        public float fontSizeMax
        {
            get { return Text != null ? Text.fontSizeMax : 0; }
            set
            {
                if (Text != null)
                {
                    Text.fontSizeMax = value;
                }
            }
        }

        public bool enableAutoSizing
        {
            get { return Text != null && Text.enableAutoSizing; }
            set
            {
                if (Text != null)
                {
                    Text.enableAutoSizing = value;
                }
            }
        }

        #endregion
    }
}
