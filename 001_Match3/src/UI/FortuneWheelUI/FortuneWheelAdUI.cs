/*
 * Window that offers a rewarded ad for the DailyBonus placement. Initialize reports the offer to
 * the ads manager. The show button plays a sound and closes the window only if the ads manager
 * accepts the request. On success the wheel's stored last day is moved back a day, progress is
 * saved, the wheel is marked active and validated, and the wheel window is opened. On failure the
 * wheel is marked inactive, and cancelling resumes the paused event chain.
 */
using System;
using Events.UIEvents;
using Events.UIEvents.Town;
using Managers.Ads;
using SelfOrderableEventChain.Resumers;
using UI.Widgets.FortuneWheel;

namespace UI.FortuneWheelUI
{
    public class FortuneWheelAdUI : WindowUIBase
    {
        public override WindowUIBase Initialize()
        {
            GameSession.AdsManager.OnAdOffered(AdsManager.Placement.DailyBonus);
            return base.Initialize();
        }

        [UICallback]
        public void OnShowAdClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            if (GameSession.AdsManager.Show(AdsManager.Placement.DailyBonus,ShowAd_Success , ShowAd_Fail))
            {
                // If Show returns false, the window stays open and neither callback is involved
                // here.
                Close();
            }
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
        }

        private void ShowAd_Success(IronSourcePlacement placement)
        {
            // new TimeSpan(1, 0, 0, 0).Ticks is one day (864,000,000,000 ticks), so the stored day
            // shifts back exactly one day. It is saved before the state event and the validate
            // command run.
            GameSession.PlayerProgress.FortuneWheelState.LastDayInTicks -= new TimeSpan(1, 0, 0, 0).Ticks;
            GameSession.PlayerProgress.SavePlayerProgress(false);
            UIEventManager.OnEvent(new FortuneWheelStateChange(FortuneWheelStateEnum.Active));
            
            GameSession.CommandProcessor.Execute(new FortuneWheelValidateCommand());

            UIEventManager.OnEvent(new OpenFortuneWheelWindowEvent());
        }

        private void ShowAd_Fail()
        {
            UIEventManager.OnEvent(new FortuneWheelStateChange(FortuneWheelStateEnum.Inactive));
        }
    }
}
