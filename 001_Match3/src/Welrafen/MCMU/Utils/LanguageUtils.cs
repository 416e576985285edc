using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using UnityEngine;

namespace Welrafen.MCMU.Utils
{
    /// <summary>The game's language: the one chosen in the debug menu if any, else the device's.</summary>
    public static class LanguageUtils
    {
        private const string DefaultLanguageKey = "default_language";

        /// <summary>The language the game shows: the debug menu's choice, or the device's.</summary>
        public static Language GetSystemLanguage()
        {
            if (PlayerPrefs.HasKey(DefaultLanguageKey))
                return (Language)PlayerPrefs.GetInt(DefaultLanguageKey);

            return GetSystemLanguageInternal();
        }

        /// <summary>The device's language; English where the game has no translation.</summary>
        public static Language GetSystemLanguageInternal()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian: return Language.RU;
                case SystemLanguage.German: return Language.DE;
                case SystemLanguage.Spanish: return Language.ES;
                case SystemLanguage.French: return Language.FR;
                case SystemLanguage.Portuguese: return Language.PT;
                case SystemLanguage.Japanese: return Language.JA;
                case SystemLanguage.Korean: return Language.KO;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional: return Language.ZH;
                default: return Language.EN;
            }
        }

        public static void SetDefaultLanguage(Language language)
        {
            PlayerPrefs.SetInt(DefaultLanguageKey, (int)language);
            PlayerPrefs.Save();
        }

        public static void ResetDefaultLanguage()
        {
            PlayerPrefs.DeleteKey(DefaultLanguageKey);
            PlayerPrefs.Save();
        }

        /// <summary>Japanese, Korean and Chinese have no glyphs in the game's font: their texts are set in Arial.</summary>
        public static bool IsCurrentLanguageArial()
        {
            var language = LocaleManager.Instance.CurrentLanguage;
            return language == Language.JA || language == Language.KO || language == Language.ZH;
        }
    }
}
