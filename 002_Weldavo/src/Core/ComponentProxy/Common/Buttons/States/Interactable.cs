/*
 * Command that hands a button, its image and its text to the Interactable entry of the inherited
 * States, applying that state.
 */
using UnityEngine.UI;
using Weldavo.Core.ComponentProxy.Common.Text;

namespace Weldavo.Core.ComponentProxy.Common.Buttons.States
{
    internal class Interactable : StateApplyCommand
    {
        public Interactable(ButtonComponentStates states) : base(states)
        {
        }

        public override void Apply(Button button, UnityEngine.UI.Image image, ITextable textable)
        {
            States.Interactable.Apply(button, image, textable);
        }
    }
}
