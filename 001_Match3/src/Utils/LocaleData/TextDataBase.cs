using Weldavo.Core.ComponentProxy.Common.Text;

namespace Utils.LocaleData
{
    // часть текста для UI: готовая строка или ключ локализации
    public abstract class TextDataBase
    {
        public abstract string Localize();

        protected static string LocalizeKey(string key)
        {
            return LocalizedTextModule.LocalizationProvider.Localize(key);
        }
    }
}
