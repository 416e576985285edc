using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Buttons.States
{
    internal class Interactable : StateApplyCommand
    {
        public Interactable(ButtonComponentStates states) : base(states)
        {
        }

        public override void Apply(Button button, Image image, ITextable textable)
        {
            States.Interactable.Apply(button, image, textable);
        }
    }
}
