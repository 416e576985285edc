using Weldavo.Core.Fields;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>A piece added to a button proxy's object; ButtonComponentProxy links that proxy.</summary>
    public class ButtonComponentModule : ComponentModule
    {
        public MonoBehaviorField ButtonComponentProxy = new MonoBehaviorField();

        public override void OnValidate()
        {
            base.OnValidate();
            ButtonComponentProxy.ValidateField<IButtonComponentProxy>(gameObject);
        }
    }
}
