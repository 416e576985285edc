namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class TextComponentProxy : TextComponentProxy<TextComponent>
    {
        
    }
}
