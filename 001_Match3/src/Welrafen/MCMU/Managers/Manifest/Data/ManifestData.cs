/*
 * Holds the manifest storage paths and type names, per-audience time intervals, and
 * ManifestHelper, which builds the parameters sent with a manifest request. ManifestHelper places
 * the player in an audience by how recently they last paid, using the conversion intervals. It
 * then uses that audience's evaluation interval as the window for the period payment figures. Its
 * constructor records the session start times so that session lengths can be reported.
 */
using System.IO;
using System.Collections.Generic;

using System.Globalization;
using System.Linq;
using Welrafen.MCMU.Managers.InApp;
using Welrafen.MCMU.Utils;
using Newtonsoft.Json;
using UnityEngine;

namespace Welrafen.MCMU.Managers.Manifest.Data
{
    public static class ManifestConfig
    {
        #region consts

        public const string LC_DIRECTORY = "feature_data";
        /// <summary>
        /// Resolves to feature_data/state.json; SE_STATE_FILE likewise resolves to
        /// special_events_data/state.json.
        /// </summary>
        public const string LC_STATE_FILE = LC_DIRECTORY + "/" + STATE_FILE;

        public const string SE_DIRECTORY = "special_events_data";
        public const string SE_STATE_FILE = SE_DIRECTORY + "/" + STATE_FILE;

        public const string STATE_FILE = "state.json";

        public const string ManifestFileName = "manifest.xml";
        #endregion

        #region static methods
        public static string GetManifestPath()
        {
            // Joins the persistent data path with special_events_data/manifest.xml, the file that
            // GameManifestManager reads and writes.
            return Path.Combine(Application.persistentDataPath, SE_DIRECTORY + '/' + ManifestFileName);
        }

        /// <summary>
        /// Only the special event type maps to its own state file; every other type, null included,
        /// falls through to the feature_data one.
        /// </summary>
        public static string GetStateURL(string type)
        {
            switch (type)
            {
                case ManifestConstants.SE:
                    return SE_STATE_FILE;

                default:
                    return LC_STATE_FILE;
            }
        }

        /// <summary>
        /// For example, (special_event, 42) gives special_events_data/42, while (tournament_offer,
        /// 7) gives feature_data/tournament_offer/7.
        /// </summary>
        public static string GetContentDirectory(string type, string id)
        {
            switch (type)
            {
                case ManifestConstants.SE:
                    return string.Format("{0}/{1}", SE_DIRECTORY, id);

                default:
                    return string.Format("{0}/{1}/{2}", LC_DIRECTORY, type, id);
            }
        }
        #endregion
    }

    public static class ManifestConstants
    {
        #region consts
        public const string LC = "loadable_content";
        public const string SE = "special_event";

        public const string UP = "unique_pack_offer";
        public const string SO = "segmented_offer";
        public const string RO = "regular_offer";
        public const string ANN = "announcement_offer";
        public const string AIO = "app_install_offer";
        public const string SAGA = "saga_offer";

        public const string TO = "tournament_offer";

        public const string CO = "cryptex_offer";

        public static List<string> TYPES;
        #endregion

        static ManifestConstants()
        {
            // Holds the nine offer and event type names, excluding LC; ToList copies the read-only
            // wrapper, so the stored list is an ordinary mutable List.
            TYPES = new List<string>() {SE, UP, SO, RO, ANN, AIO, SAGA, TO, CO}.AsReadOnly().ToList();
        }
    }

    /// <summary>
    /// Maps the three audience keys to counts of seconds; JsonProperty serializes the fields under
    /// those same keys.
    /// </summary>
    public struct AudienceData : System.Collections.IEnumerable
    {
        [JsonProperty("hgh_payer")]
        public int HighPayer;

        [JsonProperty("avg_payer")]
        public int AveragePayer;

        [JsonProperty("non_payer")]
        public int NonPayer;

        /// <summary>
        /// An unknown key returns -1. The first lookup caches the three field values, so a field
        /// changed after that is not seen by the indexer or the enumerator of the same instance.
        /// </summary>
        public int this[string id]
        {
            get
            {
                dict = GetDict();
                return dict.ContainsKey(id) ? dict[id] : -1;
            }
        }

        private Dictionary<string, int> dict;

        private Dictionary<string, int> GetDict()
        {
            return dict ?? (dict = new Dictionary<string, int>
            {
                {"hgh_payer", HighPayer},
                {"avg_payer", AveragePayer},
                {"non_payer", NonPayer}
            });
        }

        /// <summary>
        /// Enumerates the cached dictionary as boxed KeyValuePair&lt;string,int&gt; entries, which
        /// GetAudienceId walks.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return GetDict().GetEnumerator();
        }
    }

    public class ManifestHelper 
    {
        #region properties
        public GameSession GameSession
        {
            get { return _session; }
        }
        #endregion

        #region fields
        private AudienceData _defaultConversion;
        private AudienceData _defaultEvalution;

        private GameSession _session;

        /// <summary>
        /// The real clock and the in-game time at construction; GenerateRequestParameters subtracts
        /// them to report session lengths.
        /// </summary>
        private double _sessionStartReal;
        private double _sessionStartGame;
        #endregion

        public ManifestHelper(GameSession session)
        {
            _session = session;
            _sessionStartReal = TimeHelper.NowTotalSecondsUnix();
            _sessionStartGame = _session.PlayerProgress.TimeInGame;
            // Conversion intervals decide the audience: 1,209,600 s for high payers and 2,592,000
            // s for average payers. NonPayer is -1, so it never qualifies, because GetAudienceId
            // requires a positive interval.
            _defaultConversion = new AudienceData()
            {
                HighPayer = 24*60*60*14, //2 weeks
                AveragePayer = 24*60*60*30, //1 month
                NonPayer = -1
            };

            // Evaluation intervals are the look-back windows for the period payment stats; the
            // non-payer window is 15,552,000 s.
            _defaultEvalution = new AudienceData()
            {
                HighPayer = 24*60*60*14, //2 weeks
                AveragePayer = 24*60*60*30, //1 month
                NonPayer = 24*60*60*30 * 6 //6 month
            };
        }

        public Dictionary<string, string> GenerateRequestParameters()
        {
            var time_ingame = _session.PlayerProgress.TimeInGame;
            var time_real = TimeHelper.NowTotalSecondsUnix();
            // time_h is the evaluation window of the player's audience, for example 1,209,600 s
            // for a high payer, and it bounds every payment_period value.
            var time_h = this.GetEvulatedInterval(this.GetAudienceId());

            // When RealSpentDate is 0, payment_game_time falls back to the total in-game time.
            // Values formatted with CultureInfo.InvariantCulture use a dot as the decimal
            // separator whatever the device locale, and payment_period_sum is rounded to no
            // decimals.
            var postValues = new Dictionary<string, string>
            {
                {"id", _session.PlayerProgress.UserID},
                {"saga_level", _session.PlayerProgress.currentLevelIndex.ToString()},
                {"next_level", (_session.PlayerProgress.currentLevelIndex + 1).ToString()},
                {
                    "install_real_time",
                    (time_real - _session.PlayerProgress.RegDate).ToString(CultureInfo.InvariantCulture)
                },
                {"install_game_time", _session.PlayerProgress.TimeInGame.ToString()},
                {"session_real_time", (time_real - _sessionStartReal).ToString(CultureInfo.InvariantCulture)},
                {"session_game_time", (time_ingame - _sessionStartGame).ToString(CultureInfo.InvariantCulture)},
                {"payment_sum", _session.PlayerProgress.PaymentsState.RealSpentSum.ToString()},
                {"payment_cnt", _session.PlayerProgress.PaymentsState.RealSpentCount.ToString()},
                {"payment_avg", _session.PlayerProgress.PaymentsState.GetAverageRealSpent().ToString(CultureInfo.InvariantCulture)},
                {"payment_lst", _session.PlayerProgress.PaymentsState.RealSpentLast.ToString()},
                {"payment_max", _session.PlayerProgress.PaymentsState.RealSpentMax.ToString()},
                {"payment_period_sum", _session.PlayerProgress.PaymentsState.GetSumPaymentPeriod(time_h).ToString("F0")},
                {"payment_period_cnt", _session.PlayerProgress.PaymentsState.GetPaymentCount(time_h).ToString()},
                {
                    "payment_period_avg",
                    _session.PlayerProgress.PaymentsState.GetAveragePaymentPeriod(time_h)
                        .ToString(CultureInfo.InvariantCulture)
                },
                {
                    "payment_period_max",
                    _session.PlayerProgress.PaymentsState.GetPaymentMax(time_h).ToString(CultureInfo.InvariantCulture)
                },
                {"payment_real_time", (time_real - _session.PlayerProgress.PaymentsState.RealSpentDate).ToString()},
                {
                    "payment_game_time",
                    _session.PlayerProgress.PaymentsState.RealSpentDate == 0 ? time_ingame.ToString() : (_session.PlayerProgress.TimeInGame - _session.PlayerProgress.PaymentsState.RealSpentGameTime).ToString()
                },
                {"version", Application.version},
                {"sn", global::Utils.Constants.GetSNAndroidOrIOSType()},
                {"ab", string.Empty},
                {"ab_dynamic", string.Empty},
                {"lang", LanguageUtils.GetSystemLanguageInternal().ToString()},
                {"currency", _session.InAppGameManager.GetCurrencySymbol()},
                {"unity", "true"}
            };
            return postValues;
        }

        private int GetEvulatedInterval(string audience)
        {
            return _defaultEvalution[audience];
        }

        /// <summary>
        /// Returns the first audience, in dictionary enumeration order, whose positive conversion
        /// interval exceeds the seconds since the last real payment; with no match the result is
        /// non_payer. For example, a payment 20 days ago gives 1,728,000 s, which misses the
        /// 1,209,600 s window but fits the 2,592,000 s one, so the result is avg_payer.
        /// </summary>
        private string GetAudienceId()
        {
            foreach (KeyValuePair<string, int> p in _defaultConversion)
            {
                var interval = GetConversionInterval(p.Key);
                if (interval > 0 &&
                    TimeHelper.NowTotalSeconds() - _session.PlayerProgress.PaymentsState.RealSpentDate < interval)
                {
                    return p.Key;
                }
            }

            return "non_payer";
        }

        private int GetConversionInterval(string audience)
        {
            return _defaultConversion[audience];
        }

        public string GetOffersList()
        {
            return string.Empty;
        }

        /// <summary>
        /// Both bounds are inclusive: with from 100 and till 200, a now of 100 or 200 passes, while
        /// 99 or 201 fails.
        /// </summary>
        public static bool DistributionParamsAllowSpawn(long from, long till)
        {
            long now = TimeHelper.NowTotalSeconds();

            if (now < from)
                return false;

            if (now > till)
                return false;
            
            return true;
        }
    }
}
