/*
 * Fallback localizer: Localize returns the key unchanged, and Add and Remove keep no registry, so
 * text shows raw keys.
 */
namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class DefaultLocalizationProvider : ILocalizationProvider
    {
        public string Localize(string key)
        {
            return key;
        }

        public void Add(ILocalizable localizable)
        {
        }

        public void Remove(ILocalizable localizable)
        {
        }
    }
}
