/*
 * Town widget for the fortune wheel. It is shown when the current level allows the wheel and
 * either the normal check or the ad check passes. The ad marker shows only when the ad check alone
 * passes. A click opens the wheel directly in the normal case. Otherwise it shows an ad and, if
 * the ad succeeds, adjusts the saved wheel state before opening the wheel.
 */
using System;
using TMPro;
using Assets.Scripts.UI.Widgets;
using Welrafen.MCMU.Managers.FortuneWheel;
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Common.Timer;
using UnityEngine;

namespace UI.Widgets.FortuneWheel
{
    public class FortuneWheelWidgetUI : WidgetBase
    {
        #region UnityCallbacks
        [SerializeField] private GameObject go_Ad;

        public void Initialize()
        {
            var s1 = IsNormalState();
            var s2 = IsAdState();
            gameObject.SetActive(s1 | s2);
            // Normal false and ad true shows the ad marker; both true hides it, because the free
            // path is used.
            go_Ad.SetActive(!s1 & s2);
        }

        public override void SetState(bool state)
        {
            // Only the ad marker is refreshed here; the widget's own visibility is left to the
            // base state.
            base.SetState(state);
            var s1 = IsNormalState();
            var s2 = IsAdState();
            go_Ad.SetActive(!s1 & s2);
        }

        private bool IsNormalState()
        {
            return FortuneWheelManager.IsAvailableByCurrentLevel(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, GameSession.GameData) && 
                   FortuneWheelManager.IsAvailable(GameSession.PlayerProgress.FortuneWheelState);
        }
        private bool IsAdState()
        {
            return FortuneWheelManager.IsAvailableByCurrentLevel(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, GameSession.GameData) && 
                   FortuneWheelManager.IsAvailableByAd(GameSession);
        }
        #endregion

        #region UiCallbacks
        [UIAction]
        public void OnClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1f));

            if (IsNormalState())
            {
                GameSession.CommandProcessor.Execute(new FortuneWheelValidateCommand());
                UIEventManager.OnEvent(new OpenFortuneWheelWindowEvent());
            }
            else
            {
                GameSession.AdsManager.Show(Managers.Ads.AdsManager.Placement.DailyBonus, ShowAd_Success, ShowAd_Fail);
            }
        }
        private void ShowAd_Success(IronSourcePlacement placement)
        {
            // Moves the stored last-day timestamp back exactly one day (864,000,000,000 ticks) and
            // saves. It then runs the same validate-and-open steps as a normal click.
            GameSession.PlayerProgress.FortuneWheelState.LastDayInTicks = GameSession.PlayerProgress.FortuneWheelState.LastDayInTicks - new TimeSpan(1, 0, 0, 0).Ticks;
            GameSession.PlayerProgress.SavePlayerProgress();

            GameSession.CommandProcessor.Execute(new FortuneWheelValidateCommand());
            UIEventManager.OnEvent(new OpenFortuneWheelWindowEvent());
        }

        private void ShowAd_Fail()
        {
            // Sends a state-off event for the fortune wheel widget type.
            UIEventManager.OnEvent(new SetWidgetState(TownMainUI.WidgetType.FortuneWheel, false));
        }
        #endregion
    }
}
