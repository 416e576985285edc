/*
 * Debug panel for time shifting, fake payments, premium and a few switches. Initialize wires three
 * timer displays: the in-game clock, the real clock, and time since the last recorded payment. The
 * payment timer's formatter also refreshes the payment statistics each time it formats. The
 * timelapse buttons shift TimeMachine.Timelapse and the player's TimeInGame by the same amount and
 * save progress, so a reset can subtract the whole offset back out. AddPayment writes a fake
 * purchase into PaymentsState and its pay log.
 */
using System;
using System.Globalization;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.EC.Components.Common;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.PP;
using UI.Common.Timer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Object = System.Object;

namespace UI.Common.DebugMenu
{
    class CommonDebugPanel : DebugMenuPanel
    {
        public Text PremiumText;
        public TimerComponentProxy InGame;
        public TimerComponentProxy Realtime;
        public TextComponent Delta;
        public TimerComponentProxy PaymentRealTime;
        public TextComponent PaymentPeriodAVG;
        public TextComponent PaymentPeriodMAX;
        public TextComponent Audience;
        public InputField PaymentInput;
        public Toggle useStagingVerificationToggle;

        public override void Initialize()
        {
            base.Initialize();

            UpdatePremiumText();

            // Timer values are Unix seconds added to the 1970-01-01 epoch. ToLocalTime treats that
            // unspecified DateTime as UTC, so 86400 is shown as 1970.01.02 00:00:00 shifted to
            // local time.
            InGame.Formatter = time =>
            {
                string format = "in game:\n{0:yyyy.MM.dd HH:mm:ss}";
                DateTime device = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(time);
                return string.Format(format, device.ToLocalTime());
            };
            InGame.Countdown(() => TimeMachine.NowUnixSeconds());

            Realtime.Formatter = time =>
            {
                string format = "realtime:\n{0:yyyy.MM.dd HH:mm:ss}";
                DateTime device = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(time);
                return string.Format(format, device.ToLocalTime());
            };
            Realtime.Countdown(() => TimeMachine.NowUnixSeconds(false));

            Delta.text = TimeFormat.SecondsToDurationTime(TimeMachine.Timelapse);

            // This formatter runs whenever the timer formats its value, so the AVG, MAX and
            // audience texts are recomputed continuously, not only after AddPayment.
            PaymentRealTime.Formatter = time =>
            {
                UpdatePayments();
                return "payment real time:\n" + TimeFormat.SecondsToDurationTimeDays(time);
            };            
            // Counts the seconds elapsed since RealSpentDate, the date that AddPayment stamps.
            PaymentRealTime.Countdown(() => TimeMachine.NowUnixSeconds() - GameSession.PlayerProgress.PaymentsState.RealSpentDate);
            
            UpdatePayments();
        }

        #region Timelapse

        public void Add1Minute()
        {
            TwistTimelapse((long) TimeSpan.FromMinutes(1).TotalSeconds);
            UpdateTimelapse();
        }

        public void Add5Minute()
        {
            TwistTimelapse((long) TimeSpan.FromMinutes(5).TotalSeconds);
            UpdateTimelapse();
        }

        public void Add1Hour()
        {
            TwistTimelapse((long) TimeSpan.FromHours(1).TotalSeconds);
            UpdateTimelapse();
        }

        public void Add1Day()
        {
            TwistTimelapse((long) TimeSpan.FromDays(1).TotalSeconds);
            UpdateTimelapse();
        }

        /// <summary>
        /// Adds the same offset to both places. ResetTimelapse relies on this pairing: +60 then
        /// +3600 gives a Timelapse of 3660, and a reset removes 3660 from TimeInGame.
        /// </summary>
        private void TwistTimelapse(long seconds)
        {
            TimeMachine.Timelapse += seconds;
            GameSession.PlayerProgress.TimeInGame += seconds;
        }

        public void ResetTimelapse()
        {
            // TimeInGame has to be reduced by the current offset before that offset is zeroed.
            GameSession.PlayerProgress.TimeInGame -= TimeMachine.Timelapse;
            TimeMachine.Timelapse = 0;
            UpdateTimelapse();
        }

        /// <summary>
        /// Copies the offset into PlayerProgress and saves, so the shift persists. Every timelapse
        /// button calls this after changing the offset.
        /// </summary>
        private void UpdateTimelapse()
        {
            Delta.text = TimeFormat.SecondsToDurationTime(TimeMachine.Timelapse);
            GameSession.PlayerProgress.Timelapse = TimeMachine.Timelapse;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        #endregion

        #region Payment

        [UIAction]
        public void AddPayment()
        {
            // Parses with the current culture and throws on empty or non-numeric text. The integer
            // fields keep the truncated amount, so 4.99 adds 4 to RealSpentSum while the pay log
            // keeps 4.99 as Usd.
            float sum = float.Parse(PaymentInput.text);
            PaymentsState state = GameSession.PlayerProgress.PaymentsState;
            state.RealSpentSum += (int)sum;
            state.RealSpentDate = TimeMachine.NowUnixSeconds();
            state.RealSpentGameTime = GameSession.PlayerProgress.TimeInGame;
            state.RealSpentLast = (int) sum;
            // The untruncated amount is compared, so 4.99 against a max of 4 stores 4 again.
            if (sum > state.RealSpentMax)
                state.RealSpentMax = (int) sum;
            state.RealSpentCount++;

            var payLog = new Welrafen.MCMU.Mocks.PayLog
            {
                InnAppId = "debug",
                ProductId = "com.dummy.product",
                Usd = sum,
                Timestamp = TimeMachine.NowUnixSeconds()
            };
            state.paylogs.Add(payLog);

            if (!GameSession.PlayerProgress.hasFirstPayment)
                GameSession.PlayerProgress.hasFirstPayment = true;
            
            UpdatePayments();
        }

        private void UpdatePayments()
        {
            // The evaluation interval in days is looked up for the current audience id and passed
            // to both the average and the maximum below.
            int days = GameSession.LCHelper.GetEvaluationInterval(GameSession.LCHelper.GetAudienceId());
            
            PaymentPeriodAVG.text = "payment period AVG:\n" + GameSession.PlayerProgress.PaymentsState.GetAveragePaymentPeriod(days).ToString(CultureInfo.InvariantCulture) + "$";
            PaymentPeriodMAX.text = "payment period MAX:\n" + GameSession.PlayerProgress.PaymentsState.GetPaymentMax(days).ToString(CultureInfo.InvariantCulture) + "$";
            Audience.text = "audience:\n" + GameSession.LCHelper.GetAudienceId();
        }

        #endregion

        #region Premium

        [UIAction]
        public void OnPremiumClick()
        {
            if (GameSession.PlayerProgress.PremiumState.IsActive)
                GameSession.PlayerProgress.PremiumState.Clear();
            
            GameSession.PlayerProgress.PremiumState.SetActive(!GameSession.PlayerProgress.PremiumState.IsActive);
            GameSession.PlayerProgress.SavePlayerProgress();
            UpdatePremiumText();
        }

        private void UpdatePremiumText()
        {
            // Shows "not inited" until the in-app manager is ready; the premium manager's in-app
            // id is only queried after that.
            string inAppId = "not inited";
            if (GameSession.InAppGameManager.IsInited)
            {
                inAppId = GameSession.PremiumManager.GetCurrentInAppId();
            }
            
            PremiumText.text = (GameSession.PlayerProgress.PremiumState.IsActive ? "Disable" : "Enable") + $" premium ({inAppId})";
        }

        #endregion

        #region Misc

        [UIAction]
        public void PrintState()
        {
            Debug.Log("state:\n" + JsonHelper.SerializeToString(GameSession.PlayerProgress));
            HideWindow();
        }
        
        [UIAction]
        public void ToggleAnalytics()
        {
            // Does nothing when the dispatcher or its BGS is missing.
            if (GameSession.BGSEventDispatcher?.BGS != null)
            {
                GameSession.BGSEventDispatcher.BGS.Active = !GameSession.BGSEventDispatcher.BGS.Active;
            }
        }

        [UIAction]
        public void ToggleStagingVerification(bool isOn)
        {
            Server.ServerConfig.UseStagingVerification = useStagingVerificationToggle.isOn;
        }
        #endregion
    }
}
