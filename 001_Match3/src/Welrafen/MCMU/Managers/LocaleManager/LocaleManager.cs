using System;
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Helpers.Log;
using UnityEngine;
using Utils;

namespace Welrafen.MCMU.Managers.LocaleManager
{
    public static class LocaleManagerExtensions
    {
        public static string LocalizedReplace(this string text, string value, string key)
        {
            if (text == null) 
                return string.Empty;
            
            return text.Replace(value, LocaleManager.Instance.Localize(key));
        }
        
        public static string LocalizeAsTime(this string text)
        {
            text = text
                .LocalizedReplace("{time.hours.short}", "time.hours.short")
                .LocalizedReplace("{time.minutes.short}", "time.minutes.short")
                .LocalizedReplace("{time.seconds.short}", "time.seconds.short");

            return text;
        }
    }
    
    public class LocaleManager : ILocalizationProvider
    {
        private static readonly List<string> excludedFromUpperKeys = new List<string>()
        {
            "accept.terms.title",
            "accept.terms.message",
            "accept.terms.ok",
            "accept.terms.show_terms",
            
            
            "ln_refill_title",
            "ln_refill_text",

            "ln_back_day_2_title",
            "ln_back_day_2_text",

            "ln_back_day_7_title",
            "ln_back_day_7_text",

            "ln_back_day_30_title",
            "ln_back_day_30_text",

            "interactive_notification.wheel.title",
            "interactive_notification.wheel.body",
            "interactive_notification.wheel.collect",
            "interactive_notification.wheel.play",

            "interactive_notification.balloon.title",
            "interactive_notification.balloon.body",
            "interactive_notification.balloon.collect",
            "interactive_notification.balloon.play",
            
            "notification.pouch.title",
            "notification.pouch.description"
        };
        
        private static LocaleManager _instance;
        
        public static void Initialize(Language language, string languageText)
        {
            _instance = new LocaleManager(language, languageText);
        }

        public static bool InstanceExists()
        {
            return _instance != null;
        }

        public static LocaleManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (!Application.isPlaying)
                    {
                        Initialize(Language.EN, null);
                    }
                    else
                    {
                        throw new Exception("Locale Manager Not Inited");
                    }
                }

                return _instance;
            }
        }

        public Language CurrentLanguage { get; private set; }

        private readonly List<ILocalizable> _localizables = new List<ILocalizable>();

        private Dictionary<string, string> _data;
        public Action OnLocaleChanged;

        private LocaleManager(Language language, string languageText)
        {
            SetLanguage(language, languageText);
        }

        public void SetLanguage(Language language, string fromText = null)
        {
            CurrentLanguage = language;
            LoadData(fromText);
            OnLocaleChanged?.Invoke();
            UpdateLocalizables();
        }

        public string GetText(string key, params object[] objects)
        {
            return string.Format(GetText(key), objects);
        }

        public string GetText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            if (_data.TryGetValue(key, out var text))
            {
                return text;
            }

            Debug.LogError("No localization for key: " + key);
            return key;
        }

        public static string GetLangText(Language language)
        {
            var localName = Constants.GetEmbeddedLocalizationFileName(language);
            var serverName = Constants.GetLocalizationFilePath(language);

            var languageFileText =
                new LoadableTextAsset(Constants.GetLocalLocalizationFilePath(language), serverName);
            var text = languageFileText.Load();

            LogHelper.LogFormat(LogLevel.Debug, Color.gray, "LocaleManager. LoadData from {0}", languageFileText.Result);

            return text;
        }

        private void LoadData(string fromText = null)
        {
            var text = fromText ?? GetLangText(CurrentLanguage);
            _data = ConvertTextToKeyValue(Constants.GetEmbeddedLocalizationFileName(CurrentLanguage), text);
        }

        public static Dictionary<string, string> ConvertTextToKeyValue(string fileName, string text)
        {
            var data = new Dictionary<string, string>();
            text = text.Replace("\r\n", "\n");
            var lines = text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var l in lines)
            {
                if (l.StartsWith("#"))
                {
                    continue;
                }

                var args = l.Split(new[] {"="}, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length < 2)
                {
                    var err = "Invalid pair: ";
                    args.Do(s => err += s);

                    Debug.LogError(err);

                    continue;
                }

                var key = args[0].Trim();
                var value = args[1].Trim();

                if (data.ContainsKey(key))
                    continue;
                
                value = value.Replace("\\n", Environment.NewLine);
                if (!excludedFromUpperKeys.Contains(key))
                {
                    value = value.ToUpper();
                }

                data[key] = value;
            }

            return data;
        }

        public string Localize(string key)
        {
            return GetText(key);
        }

        public void Add(ILocalizable localizable)
        {
            _localizables.Add(localizable);
        }

        public void Remove(ILocalizable localizable)
        {
            _localizables.Remove(localizable);
        }

        public void UpdateLocalizables()
        {
            foreach (var localizable in _localizables)
            {
                localizable.DoLocalize();
            }
        }

        public void Dispose()
        {
            _instance = null;
        }
    }
}
