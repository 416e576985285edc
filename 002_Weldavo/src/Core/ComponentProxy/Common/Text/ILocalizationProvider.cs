namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public interface ILocalizationProvider
    {
        string Localize(string key);

        void Add(ILocalizable localizable);

        void Remove(ILocalizable localizable);
    }
}
