using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.ComponentProxy.Common.TextableSettings;
using UnityEngine;
using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>How a button looks when it can be pressed and when it cannot.</summary>
    [Serializable]
    public class ButtonComponentStates
    {
        public State Interactable = new State() { IsInteractable = true };
        public State NonInteractable = new State() { IsInteractable = false };

        [Serializable]
        public class State
        {
            public bool IsInteractable;

            [Tooltip("Left as it is when empty")]
            public Sprite Sprite;

            public TextableData Textable = new TextableData();

            public void Apply(Button button, UnityEngine.UI.Image image, ITextable textable)
            {
                if (button != null)
                {
                    button.interactable = IsInteractable;
                }

                if (image != null && Sprite != null)
                {
                    image.sprite = Sprite;
                }

                if (textable != null)
                {
                    Textable.Apply(textable);
                }
            }
        }
    }
}
