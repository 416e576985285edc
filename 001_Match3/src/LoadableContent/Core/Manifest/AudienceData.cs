/*
 * Holds per-audience integers read from JSON under three keys, and lets them be looked up or
 * enumerated by those same key strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LoadableContent.Core.Manifest
{
    [Serializable]
    public struct AudienceData: IEnumerable
    {
        [JsonProperty("hgh_payer")] public int HighPayer;
        [JsonProperty("avg_payer")] public int AveragePayer;
        [JsonProperty("non_payer")] public int NonPayer;

        private Dictionary<string, int> dict;
        
        public int this[string id]
        {
            get
            {
                dict = GetDict();
                // Unknown keys give -1. For example, this["avg_payer"] returns AveragePayer and
                // this["x"] returns -1.
                return dict.ContainsKey(id) ? dict[id] : -1;
            }
        }

        private Dictionary<string, int> GetDict()
        {
            // The dictionary is built once and cached, so later changes to the fields are not
            // seen. Enumeration yields KeyValuePair<string, int> items.
            return dict ??= new Dictionary<string, int>()
            {
                { "hgh_payer", HighPayer },
                { "avg_payer", AveragePayer },
                { "non_payer", NonPayer }
            };
        }
        
        public IEnumerator GetEnumerator()
        {
            return GetDict().GetEnumerator();
        }
    }
}
