/*
 * Sets a text target from a localization key, resolved through a static, swappable provider and
 * optionally formatted with stored parameters. On enable the module registers with the provider
 * and localizes at once; on disable it unregisters. Keys starting with '#' skip the provider.
 * UpdateKey, SetKeyParamsAndUpdate and OverrideText are the runtime entry points, and in the
 * editor OnValidate previews the raw key.
 */
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;
using System.Text;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class LocalizedTextModule : TextComponentValueBase, ILocalizable
    {
        static ILocalizationProvider _localizationProvider;
        public static ILocalizationProvider LocalizationProvider
        {
            get
            {
                // When no provider has been assigned, each read logs a warning and returns a new
                // DefaultLocalizationProvider, so keys pass through unlocalized.
                if (_localizationProvider == null)
                {
                    Debug.LogWarningFormat("LocalizationProvider is not initialized. Fallback: {0}",typeof(DefaultLocalizationProvider));
                    return new DefaultLocalizationProvider();
                }

                return _localizationProvider;
            }
            set
            {
                _localizationProvider = value;
            }
        }

        [InfoBox("Use #key to ignore localization usage")]
        public string Key;

        [ReadOnly]
        object[] _keyParams;

        public string GetValidKey()
        {
            // Removes every '#', not only the leading one: "#Play" gives "Play" and "#a#b" gives
            // "ab".
            return Key.Replace("#", string.Empty);
        }

        public bool DoLocalize()
        {
            bool success = false;
            // Inactive objects are skipped and report false; OnEnable localizes again once the
            // object becomes active.
            if (gameObject.gameObject.activeInHierarchy == false)
            {
                return false;
            }

            // An empty key leaves the current text untouched.
            if (string.IsNullOrEmpty(Key))
            {
                return true;
            }

            if (Key.StartsWith("#"))
            {
                SetText(GetValidKey());
                return true;
            }
            else
            {
                // Example: key "Score" with params {5} and a provider value "Score: {0}" displays
                // "Score: 5".
                string keyValue = LocalizationProvider.Localize(Key);
                string keyValueFormatted = GetResultKeyValue(keyValue);
                SetText(keyValueFormatted);
                success = keyValueFormatted.Equals(keyValue) == false;
            }

            return success;
        }

        public override void Reset()
        {
            if (gameObject.GetComponent<TMPro.TextMeshProUGUI>() != null && gameObject.GetComponent<TextMeshProAdapter>() == null)
            {
                gameObject.AddComponent<TextMeshProAdapter>();
            }

        }

        public override void OnValidate()
        {
            base.OnValidate();

            // At play time validation does not overwrite the localized text with the raw key.
            if (Application.isPlaying == true)
            {
                return;
            }

            SetText(GetValidKey());
        }

        void OnEnable()
        {
            LocalizationProvider.Add(this);
            DoLocalize();
        }

        void OnDisable()
        {
            LocalizationProvider.Remove(this);
        }

        string GetResultKeyValue(string keyValue)
        {
            // With no params the value is shown as is, so braces in it are not treated as format
            // items.
            if (_keyParams != null && _keyParams.Any())
            {
                return new StringBuilder().AppendFormat(keyValue, _keyParams).ToString();
            }
            return keyValue;
        }

        public void UpdateKey(string key)
        {
            Key = key;
            DoLocalize();
        }

        /// <summary>
        /// Params are stored before localizing so the new key is formatted with them; the other
        /// overloads keep previously stored params.
        /// </summary>
        public void UpdateKey(string key, params object[] keyParams)
        {
            Key = key;
            SetKeyParams(keyParams);
            DoLocalize();
        }

        public void UpdateKey(StringBuilder key)
        {
            Key = key.ToString();
            DoLocalize();
        }

        public void SetKeyParams(object[] keyParams)
        {
            _keyParams = keyParams;
        }

        public void SetKeyParamsAndUpdate(params object[] keyParams)
        {
            _keyParams = keyParams;
            DoLocalize();
        }

        public void OverrideText(string text)
        {
            // Clearing Key makes a later DoLocalize, such as on re-enable, leave this text in
            // place.
            Key = string.Empty;
            SetText(text);
        }
    }
}
