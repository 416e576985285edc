/*
 * Shows the window for a running subscription. Initialize starts a countdown for the given number
 * of seconds and fills in the ruby reward count. The change button shows the no-internet state
 * when in-app purchases are unavailable. Otherwise it dispatches a SHOW event, opens the premium
 * main window and closes this one.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using UI.Common.Timer;
using UnityEngine;
using Utils;
using Utils.LocaleData;

namespace UI.SubscriptionUI
{
    public class ActiveSubscriptionUI : SubscriptionUIBase
    {
        public LocalizedTextModule RubyItemLocalizer;

        public TimerComponentProxy TimerProxy;

        public new WindowUIBase Initialize(int seconds)
        {
            base.Initialize();
            InitTimer(seconds);
            RubyItemLocalizer.SetKeyParamsAndUpdate(GetRubyCount());
            return this;
        }

        string GetRubyCount()
        {
            return GameSession.PlayerProgress.AirBalloonState.GetInitialRubyRewardCount().ToString();
        }

        public void InitTimer(int seconds)
        {
            // The formatter is set before Countdown starts, so the first value shown already uses
            // the 72-hour duration format and is localized.
            TimerProxy.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            TimerProxy.Countdown(seconds);
        }

        [UIAction]
        public void OnChangeSubscriptionClick()
        {
            if (!GameSession.DeviceManager.IsInAppPurchaseAvailable)
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }
                
            GameSession.BGSEventDispatcher.DispatchEvent(
                new SubscriptionEvent("SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1, "ACTIVE_SUBSCRIPTION"));
            
            GameSession.PremiumManager.ShowMainWindow();
            
            Close();
        }
    }
}
