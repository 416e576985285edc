namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public interface ILocalizable
    {
        bool DoLocalize();
    }
}
