/*
 * Debug controls for the language. Set stores a chosen default language and Reset clears it, and
 * both then pass LanguageUtils.GetSystemLanguage() to the LocaleManager so it picks up the change.
 */
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.Utils;

namespace UI.Common.DebugMenu
{
    public class LanguageDebugPanel : DebugMenuPanel
    {
        private static void UpdateLocaleManager()
        {
            LocaleManager.Instance.SetLanguage(LanguageUtils.GetSystemLanguage());
        }
        
        public void Set(Welrafen.MCMU.GD.Language language)
        {
            LanguageUtils.SetDefaultLanguage(language);
            UpdateLocaleManager();
        }
        
        public void Reset()
        {
            LanguageUtils.ResetDefaultLanguage();
            UpdateLocaleManager();
        }
    }
}
