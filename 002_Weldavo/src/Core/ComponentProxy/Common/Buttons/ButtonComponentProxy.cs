namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    public class ButtonComponentProxy : ButtonComponentProxyBase<ButtonComponent>
    {
    }
}
