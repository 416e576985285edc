/*
 * Drives the fortune wheel button from the state passed in its injection. Initialize reads that
 * state once, hides the widget unless the state is Active or Advertisement, and shows the ad badge
 * only for Advertisement. A click in the Active state validates the wheel and opens its window. In
 * the Advertisement state a click shows an ad first. On success the saved last-day tick count is
 * moved back one day before validating and opening; on failure an Inactive state change is
 * published.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using Managers.Ads;
using UI.Components.Module;
using UnityEngine;

namespace UI.Widgets.FortuneWheel
{
    public class FortuneWheelWidget : Widget
    {
        private bool IsActive => _state == FortuneWheelStateEnum.Active || _state == FortuneWheelStateEnum.Advertisement;

        private FortuneWheelStateEnum _state;
        
        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, null);

            // The cast throws InvalidCastException if the injection is of any other type. _state
            // is set only here, so later state-change events do not alter it in this class.
            _state = ((FortuneWheelWidgetInjection)injection).State;
            gameObject.SetActive(IsActive);
            go_Ad.SetActive(_state == FortuneWheelStateEnum.Advertisement);
        }

        [SerializeField] private GameObject go_Ad;
        
        [UIAction]
        public override void OnClick()
        {
            base.OnClick();
            switch (_state)
            {
                case FortuneWheelStateEnum.Active:
                    GameSession.CommandProcessor.Execute(new FortuneWheelValidateCommand());
                    UIEventManager.OnEvent(new OpenFortuneWheelWindowEvent());
                    break;
                case FortuneWheelStateEnum.Advertisement:
                    // The Advertisement path opens the window only through ShowAd_Success, so
                    // nothing opens until the ad reports success.
                    GameSession.AdsManager.Show(AdsManager.Placement.DailyBonus, ShowAd_Success, ShowAd_Fail);
                    break;
                default:
                    break;
            }
        }

        private void ShowAd_Success(IronSourcePlacement placement)
        {
            // A one-day TimeSpan is 864,000,000,000 ticks. Subtracting it makes the stored last
            // day one day earlier before the progress is saved and the validate command runs.
            GameSession.PlayerProgress.FortuneWheelState.LastDayInTicks -= new System.TimeSpan(1, 0,0,0).Ticks;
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
