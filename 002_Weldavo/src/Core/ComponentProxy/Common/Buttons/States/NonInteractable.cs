using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Buttons.States
{
    internal class NonInteractable : StateApplyCommand
    {
        public NonInteractable(ButtonComponentStates states) : base(states)
        {
        }

        public override void Apply(Button button, Image image, ITextable textable)
        {
            States.NonInteractable.Apply(button, image, textable);
        }
    }
}
