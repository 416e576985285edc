/*
 * Shows the active stories countdown and coin count on a widget, and hides the widget when no
 * active stories state exists. Initialize reads the active state, sets the timer's formatter and
 * remaining seconds, then calls UpdateCoins. A click raises a click event and then a load event
 * carrying the active config and current item id, sends analytics and plays a sound.
 */
using Weldavo.Core.Common;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using Events.UIEvents.Stories;
using TMPro;
using UI;
using UI.Common.Timer;
using UnityEngine;
using Utils.LocaleData;

namespace Assets.Scripts.UI.Widgets.StoriesWidget
{
    public class StoriesWidgetUI : WidgetBase
    {
        public TimerComponentProxy TimerProxy;
        public TextMeshProUGUI Count;

        public void Initialize()
        {
            var state = GameSession.PlayerProgress.StoriesState.GetActive();
            // The widget stays visible only while an active state exists. Returning early leaves
            // the timer and coins untouched.
            gameObject.SetActive(state != null);
            if (state == null)
                return;
            
            // Above 72 hours the timer shows whole days with a localized unit; otherwise it shows
            // HH:MM:SS.
            TimerProxy.SetFormatter(time => TimeHelper.SecondsToDurationTimer72Hour(time).Localize());
            var leftTime = state.GetTimerInSeconds();
            TimerProxy.Set(leftTime);

            UpdateCoins();
        }

        public void UpdateCoins()
        {
            var state = GameSession.PlayerProgress.StoriesState.GetActive();
            if (state != null)
            {
                Count.text = state.coins.ToString();
            }
        }
        
        [UIAction]
        public void OnClick()
        {
            UIEventManager.OnEvent(new StoriesWidgetClickedEvent());
            var active = GameSession.StoriesManager.GetActive();
            var itemId = active.GetCurrentItemId();
            UIEventManager.OnEvent(new LoadStoriesEvent(active.Config, itemId));
            GameSession.StoriesManager.SendAnalyticsEvent("ICON_CLICK", string.Empty);
            GameSession.SoundController.PlaySound(AudioClipName.xmas_widget_click);
        }

        /// <summary>
        /// Unity passes false here when the app resumes. Re-running Initialize rereads the
        /// remaining time and coins after the pause.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                return;
            
            Initialize();
        }
    }
}
