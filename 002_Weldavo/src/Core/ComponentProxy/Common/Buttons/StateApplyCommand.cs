using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine.UI;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>Puts a button in one of its <see cref="ButtonComponentStates"/>.</summary>
    internal abstract class StateApplyCommand
    {
        protected readonly ButtonComponentStates States;

        protected StateApplyCommand(ButtonComponentStates states)
        {
            States = states;
        }

        public abstract void Apply(Button button, UnityEngine.UI.Image image, ITextable textable);
    }
}
