using Weldavo.Core.Fields;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>A button that shows a price beside its caption.</summary>
    public class PriceButtonComponent : ButtonComponent
    {
        public MonoBehaviorField PriceText = new MonoBehaviorField();
    }
}
