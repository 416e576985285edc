/*
 * Lazily loads server endpoints from a JSON text resource and picks the production or staging set
 * according to the RELEASE constant. Instance loads on first access and caches the result. Erase
 * clears the cache so the next access reloads. The URL properties read the chosen set and append
 * fixed paths for manifest, admin and messaging. UseStagingVerification sends verification and
 * subscription to the staging set whatever the build.
 */
using System;
using Weldavo.Core;
using Welrafen.Helpers.JSON;
using UnityEngine;
using Utils;

namespace Server
{
    [Serializable]
    public class ServerConfig
    {
        private static ServerConfig _instance;

        /// <summary>
        /// Static and separate from the loaded instance, so setting it takes effect at once,
        /// without Erase.
        /// </summary>
        public static bool UseStagingVerification = false;

        /// <summary>
        /// ??= calls Instantiate only while _instance is null. If loading throws, the cache stays
        /// null and the next access tries again.
        /// </summary>
        public static ServerConfig Instance => _instance ??= Instantiate();

        private static ServerConfig Instantiate()
        {
            var cfg = JsonHelper.Deserialize<ServerConfig>(ResourcesProxy.Load<TextAsset>("Data/servers-config").text);
            
            switch ((Constants.RELEASE ? ServerEnvironment.Production : ServerEnvironment.Staging))
            {
                case ServerEnvironment.Production:   cfg.Config = cfg.production; break;
                case ServerEnvironment.Staging:      cfg.Config = cfg.staging; break;
            }

            return cfg;
        }
        
        /// <summary>
        /// Both sets are filled from the JSON by field name. After Instantiate, Config refers to
        /// one of them.
        /// </summary>
        [SerializeField] private URLConfig production;
        [SerializeField] private URLConfig staging;

        public URLConfig Config { get; private set; }

        public string StaticURL => Config.staticURL;
        public string VerificationURL => UseStagingVerification ? staging.verification : Config.verification;
        public string SubscriptionURL => UseStagingVerification ? staging.subscription : Config.subscription;
        /// <summary>
        /// Example: if mephisto holds a base address, the result is that address followed by
        /// /manifest, with nothing trimmed in between.
        /// </summary>
        public string ManifestURL => Config.mephisto + "/manifest";
        public string MephistoURL => Config.mephisto + "/admin";
        public string SaviourURL => Config.saviour;
        public string ChargerURL => Config.charger;
        public string SynchroURL => Config.synchro;
        public string MessagingURL => Config.messaging + "/adapters/messaging";
        public string SupportAttachmentServer => Config.supportAttachmentServer;
        public string TermsOfUseURL => Config.termsOfUseURL;

        public static void Erase()
        {
            _instance = null;
        }

    }
}
