/*
 * Collects player and session statistics into the query parameters for the manifest request. It
 * also classifies the player into a payer audience by how recently they last paid. Session start
 * times (real and in-game) are captured once at construction, so session durations are measured
 * from when the helper was created. Each loaded LCModel can contribute a custom condition string
 * to the request.
 */
using System.Collections.Generic;
using System.Globalization;
using Events.UIEvents;
using LoadableContent.RegularOffer;
using Utils;

namespace LoadableContent.Core.Manifest
{
    public class LCHelper
    {
        private readonly GameSession _session;

        private readonly long _sessionStartRealTime;
        private readonly long _sessionStartGameTime;

        /// <summary>
        /// Both tables hold intervals in seconds, compared against seconds since the last payment.
        /// 1209600 is 14 days, 2592000 is 30 days and 15552000 is 180 days.
        /// </summary>
        private readonly AudienceData _defaultConversion;
        private readonly AudienceData _defaultEvaluation;

        public LCHelper(GameSession session)
        {
            _session = session;

            _defaultConversion = new AudienceData
            {
                HighPayer = 1209600,
                AveragePayer = 2592000,
                NonPayer = -1
            };

            _defaultEvaluation = new AudienceData
            {
                HighPayer = 1209600,
                AveragePayer = 2592000,
                NonPayer = 15552000
            };

            // Baselines for session_real_time and session_game_time; they are fixed for this
            // helper's lifetime.
            _sessionStartRealTime = TimeMachine.NowUnixSeconds(true);
            _sessionStartGameTime = _session.PlayerProgress.TimeInGame;
        }

        public Dictionary<string, string> GenerateRequestParameters()
        {
            var now = TimeMachine.NowUnixSeconds(true);
            var paymentLastInterval = GetEvaluationInterval(GetAudienceId());

            var custom = new List<string>();
            foreach (var model in _session.ContentManager.GetModels<LCModel>(null))
            {
                // Empty or null conditions are dropped, and the rest are sent comma-joined under
                // "custom".
                var condition = model.GetCustomCondition();
                if (!string.IsNullOrEmpty(condition)) custom.Add(condition);
            }

            return new Dictionary<string, string>
            {
                { "id", _session.PlayerProgress.UserID },
                { "saga_level", _session.PlayerProgress.Match3ProgressState.currentSagaLevelIndex.ToString() },
                { "next_level", (_session.PlayerProgress.Match3ProgressState.currentLevelIndex + 1).ToString() },

                { "install_real_time", (now - _session.PlayerProgress.RegDate).ToString(CultureInfo.InvariantCulture) },
                {
                    "install_game_time", _session.PlayerProgress.TimeInGame.ToString()
                },

                { "session_real_time", (now - _sessionStartRealTime).ToString() },
                {
                    "session_game_time",
                    (_session.PlayerProgress.TimeInGame - _sessionStartGameTime).ToString()
                },

                { "ro_free_real_time", (now - GetLastOfferEndRealTime()).ToString("F0") },

                { "payment_sum", _session.PlayerProgress.PaymentsState.RealSpentSum.ToString() },
                { "payment_cnt", _session.PlayerProgress.PaymentsState.RealSpentCount.ToString() },
                { "payment_avg", _session.PlayerProgress.PaymentsState.GetAverageRealSpent().ToString(CultureInfo.InvariantCulture) },
                { "payment_lst", _session.PlayerProgress.PaymentsState.RealSpentLast.ToString() },
                { "payment_max", _session.PlayerProgress.PaymentsState.RealSpentMax.ToString() },

                { "payment_period_sum", _session.PlayerProgress.PaymentsState.GetSumPaymentPeriod(paymentLastInterval).ToString("F0") },
                { "payment_period_cnt", _session.PlayerProgress.PaymentsState.GetPaymentCount(paymentLastInterval).ToString() },
                { "payment_period_avg", _session.PlayerProgress.PaymentsState.GetAveragePaymentPeriod(paymentLastInterval).ToString(CultureInfo.InvariantCulture) },
                { "payment_period_max", _session.PlayerProgress.PaymentsState.GetPaymentMax(paymentLastInterval).ToString(CultureInfo.InvariantCulture) },

                { "payment_real_time", (now - _session.PlayerProgress.PaymentsState.RealSpentDate).ToString() },
                {
                    "payment_game_time",
                    _session.PlayerProgress.PaymentsState.RealSpentDate == 0
                        ? _session.PlayerProgress.TimeInGame.ToString()
                        : (_session.PlayerProgress.TimeInGame - _session.PlayerProgress.PaymentsState.RealSpentGameTime)
                        .ToString()
                },

                { "version", UnityEngine.Application.version },
                { "sn", DeviceManager.OS },
                { "ab", "" },
                { "ab_dynamic", "" },
                { "lang", Welrafen.MCMU.Utils.LanguageUtils.GetSystemLanguageInternal().ToString() },
                { "timestamp", TimeMachine.NowUnixMilliseconds(false).ToString() },
                { "unity", "true" },

                { "custom", string.Join(",", custom) }
            };
        }

        /// <summary>
        /// Period statistics use the evaluation interval of the audience found by GetAudienceId,
        /// e.g. 2592000 seconds for the second audience.
        /// </summary>
        public int GetEvaluationInterval(string audience)
        {
            return _defaultEvaluation[audience];
        }

        /// <summary>
        /// Returns the first key, in AudienceData enumeration order, whose conversion interval is
        /// positive and longer than the seconds since the last payment. For example, a payment 20
        /// days (1728000 s) ago fails the 14-day entry and matches the 30-day one. If nothing
        /// matches, the result is "non_payer".
        /// </summary>
        public string GetAudienceId()
        {
            foreach (KeyValuePair<string, int> pair in _defaultConversion)
            {
                var interval = GetConversionInterval(pair.Key);
                if (interval > 0 && TimeMachine.NowUnixSeconds(true) -
                    _session.PlayerProgress.PaymentsState.RealSpentDate < interval) return pair.Key;
            }

            return "non_payer";
        }

        private int GetConversionInterval(string audience)
        {
            return _defaultConversion[audience];
        }

        /// <summary>
        /// Returns an empty string, which ManifestManager sends as the request body.
        /// </summary>
        public string GetOffersList()
        {
            var requestData = "";
            return requestData;
        }

        /// <summary>
        /// Starts at 0, so with no offers ro_free_real_time equals the current time. An offer with
        /// FinishedSec 0 sets the value to now, and a later larger FinishedSec raises it. For
        /// example, [500, 0] at now 1000 gives 1000.
        /// </summary>
        private float GetLastOfferEndRealTime()
        {
            var list = _session.PlayerProgress.RegularOffer.Data;
            var now = 0L;
            foreach (var data in list)
            {
                if (data.FinishedSec == 0) now = TimeMachine.NowUnixSeconds(true);
                if (data.FinishedSec > now) now = data.FinishedSec;
            }

            return now;
        }
    }
}
