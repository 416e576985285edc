/*
 * Counterpart of the interactable command: Apply hands the button, image and text to the
 * NonInteractable entry of the inherited States.
 */
using UnityEngine.UI;
using Weldavo.Core.ComponentProxy.Common.Text;

namespace Weldavo.Core.ComponentProxy.Common.Buttons.States
{
    internal class NonInteractable : StateApplyCommand
    {
        public NonInteractable(ButtonComponentStates states) : base(states)
        {
        }

        public override void Apply(Button button, UnityEngine.UI.Image image, ITextable textable)
        {
            States.NonInteractable.Apply(button, image, textable);
        }
    }
}
