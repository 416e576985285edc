/*
 * Fetches development localizations from spreadsheets and writes them out as local localization
 * files. A manifest on the static server gives a document id on its first line and sheet ids on
 * the lines after it. Each sheet is downloaded as CSV and parsed into per-language key/value maps,
 * and keys the sheets lack are filled in from that language's embedded localization. Each language
 * is then written to its local file, and the locale manager re-applies the system language. The
 * coroutines run in sequence: the manifest load starts the sheet loads, and each sheet finishes
 * before the next one starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.Utils;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

namespace UI.Common.DebugMenu
{
    class LocalizationsUpdatePanel : DebugMenuPanel
    {
        /// <summary>
        /// The placeholders take the document id and one sheet id from the manifest, producing a
        /// CSV export address.
        /// </summary>
        private const string DOC_URL_FORMAT = "https://docs.google.com/spreadsheets/d/{0}/gviz/tq?tqx=out:csv&gid={1}";
        /// <summary>
        /// Keys are upper-cased column headers. PT and PTBR both map to PT, so a sheet with both
        /// columns keeps the first and logs the other as a duplicate.
        /// </summary>
        private static Dictionary<string, Language> ColumnNamesToLanguage = new Dictionary<string, Language>()
        {
            {"RU", Language.RU},
            {"EN", Language.EN},
            {"DE", Language.DE},
            {"ES", Language.ES},
            {"FR", Language.FR},
            {"PT", Language.PT},
            {"PTBR", Language.PT},
            {"KO", Language.KO},
            {"ZH", Language.ZH},
            {"JA", Language.JA},
        };

        [SerializeField] private Text lbl_status;

        [UIAction]
        public void UpdateLocalizations()
        {
            lbl_status.text = "Updating...";
            // A failure at either stage only goes to the error log, and the status label keeps its
            // "Updating..." text.
            StartCoroutine(LoadLocalizationsManifest(OnManifestLoaded, Debug.LogError));
        }

        private void OnManifestLoaded(string manifest)
        {
            StartCoroutine(LoadAndUpdateLocalizations(manifest, OnLocalizationsUpdated, Debug.LogError));
        }

        private void OnLocalizationsUpdated(string rez)
        {
            Debug.Log("Localizations updated " + rez);
        }

        private IEnumerator LoadLocalizationsManifest(Action<string> onSuccess, Action<string> onFailure)
        {
            string url = GameServer.Config.StaticURL + "/DevLocalizationsManifest.txt";
            yield return StartCoroutine(Load(url, onSuccess, onFailure));
        }

        private IEnumerator LoadAndUpdateLocalizations(string manifest, Action<string> onSuccess, Action<string> onFailure)
        {
            Dictionary<Language, Dictionary<string, string>> localizations = new Dictionary<Language, Dictionary<string, string>>();
            // Normalizes Windows line endings so each manifest line holds a bare id.
            manifest = manifest.Replace("\r\n", "\n");
            string[] splittedManifest = manifest.Split("\n");
            var docId = splittedManifest[0];
            for (int i = 1; i < splittedManifest.Length; i++)
            {
                string url = string.Format(DOC_URL_FORMAT, docId, splittedManifest[i]);
                // Yielding on each nested coroutine loads the sheets one at a time, all filling
                // the same dictionary; a failed sheet is logged and skipped.
                yield return StartCoroutine(Load(url, data => ParseLoadedLocalizationSheet(localizations, data), Debug.LogError));
            }

            // Sheet values take precedence: embedded entries are added only for keys the sheets
            // lack, with real newlines escaped as \n to keep each entry on one line.
            foreach (var pair in localizations)
            {
                var language = pair.Key;
                var data = pair.Value;
                var text = LocaleManager.GetLangText(language);
                var kv = LocaleManager.ConvertTextToKeyValue(Constants.GetEmbeddedLocalizationFileName(language), text);
                foreach (var keyValue in kv)
                {
                    if (!data.ContainsKey(keyValue.Key))
                    {
                        data.Add(keyValue.Key, keyValue.Value.Replace("\n", "\\n"));
                    }
                }
            }

            foreach (var pair in localizations)
            {
                var language = pair.Key;
                var data = pair.Value;
                // Each file starts with a version header carrying long.MaxValue, followed by one
                // "key = value" line per entry.
                var text = "#VERSION;" + long.MaxValue + "\n";
                foreach (var keyValue in data)
                {
                    // Reverses the %20 space encoding from parsing and collapses CSV doubled
                    // quotes, so a cell read as He said ""hi"" is written as He said "hi".
                    var value = keyValue.Value.Replace("%20", " ").Replace("\"\"","\"");
                    text += keyValue.Key + " = " + value + "\n";
                }
                File.WriteAllText(Constants.GetLocalLocalizationFilePath(language), text);
            }

            LocaleManager.Instance.SetLanguage(LanguageUtils.GetSystemLanguage());
            lbl_status.text = "";
        }

        private IEnumerator Load(string url, Action<string> onSuccess, Action<string> onFailure)
        {
            var request = new UnityWebRequest
            {
                url = url,
                downloadHandler = new DownloadHandlerBuffer(), method = "GET",
            };

            Debug.Log("loading started: " + url);

            yield return request.SendWebRequest();
            // Network errors, HTTP errors and any error text all count as failure, and the failure
            // message carries the URL, the error and the response body.
            if (request.isNetworkError || request.isHttpError || !string.IsNullOrEmpty(request.error))
            {
                onFailure.CallSafe(url + "\n" + "error: " + request.error + ", " + request.downloadHandler.text);
            }
            else
            {
                onSuccess.CallSafe(request.downloadHandler.text);
            }
        }

        private void ParseLoadedLocalizationSheet(Dictionary<Language, Dictionary<string, string>> localizations, string data)
        {
            Debug.Log(data);
            // Spaces are encoded as %20 before splitting and are restored when the files are
            // written.
            data = data.Replace(" ", "%20");
            // Blank lines are dropped, and the first remaining line is taken as the header row.
            var lines = data.Split(new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries).ToList();
            var columnNames = GetSplittedValuesFromLine(lines[0]);
            Dictionary<Language, int> langColumnIndex = new Dictionary<Language, int>();
            int keyIndex = -1;

            for (int columnNameIndex = 0; columnNameIndex < columnNames.Length; columnNameIndex++)
            {
                string columnName = columnNames[columnNameIndex];
                // The key header is matched in upper case under either accepted spelling; if
                // several columns match, the last one wins.
                if (columnName.ToUpper() == "KEY" || columnName.ToUpper() == "КЛЮЧ")
                {
                    keyIndex = columnNameIndex;
                }
                else if (ColumnNamesToLanguage.TryGetValue(columnName.ToUpper(), out var language))
                {
                    // Only the first column for each language is used; later ones are logged and
                    // ignored.
                    if (langColumnIndex.ContainsKey(language))
                    {
                        Debug.LogError($"Duplicate lang col: {columnName} -> {language}");
                        continue;
                    }
                    langColumnIndex.Add(language, columnNameIndex);
                    // The language map is shared across sheets, so later sheets add to the same
                    // map.
                    if (!localizations.ContainsKey(language))
                    {
                        localizations.Add(language, new Dictionary<string, string>());
                    }
                }
            }

            // A sheet without a key column contributes no entries, though its language maps may
            // already have been created above.
            if (keyIndex == -1)
            {
                Debug.LogError("Can't find key column");
                return;
            }

            for (int i = 1; i < lines.Count; i++)
            {
                var values = GetSplittedValuesFromLine(lines[i]);
                // Skips rows too short to reach the key column and rows with an empty key; the
                // logged line number is 1-based.
                if (values.Length <= keyIndex || string.IsNullOrEmpty(values[keyIndex]))
                {
                    Debug.Log("Skip line " + (i + 1));
                    continue;
                }
                var key = values[keyIndex];
                if (string.IsNullOrEmpty(key))
                {
                    Debug.LogWarning("Empty key at line" + i);
                    continue;
                }

                foreach (var pair in langColumnIndex)
                {
                    // Across all sheets, the first value for a key in each language is kept, and
                    // later ones only warn.
                    if (localizations[pair.Key].ContainsKey(key))
                    {
                        Debug.LogWarning($"Duplicate key: {key}, {pair.Key}");
                    }
                    else
                    {
                        localizations[pair.Key].Add(key, values[langColumnIndex[pair.Key]]);
                    }
                }
            }
        }

        private string[] GetSplittedValuesFromLine(string line)
        {
            // Splits on the quote-comma pair, drops the final character of the last part and
            // strips leading quotes. For the line "a","b c" the parts are "a and "b c", and they
            // end as a and b c.
            var values = line.Split("\",");
            values[values.Length - 1] = values[values.Length - 1].Substring(0, values[values.Length - 1].Length - 1);
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i][0] == '\"')
                {
                    values[i] = values[i].Substring(1, values[i].Length - 1);
                }
            }

            return values;
        }
    }
}
