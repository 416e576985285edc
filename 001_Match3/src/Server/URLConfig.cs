/*
 * JSON-mapped set of endpoint strings for one server environment. The JsonProperty attribute maps
 * the JSON key static, a C# keyword, onto staticURL.
 */
using System;
using Newtonsoft.Json;

namespace Server
{
    [Serializable]
    public class URLConfig
    {
        [JsonProperty("static")]
        public string staticURL;
        public string verification;
        public string subscription;
        public string mephisto;
        public string saviour;
        public string charger;
        public string synchro;
        public string messaging;
        public string signatureLoader;
        public string leaderboards;
        public string bgs;
        public string supportAttachmentServer;
        public string termsOfUseURL;
    }
}
