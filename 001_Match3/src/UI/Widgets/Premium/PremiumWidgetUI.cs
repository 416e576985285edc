/*
 * Shows the premium subscription widget in an active or a disabled look, based on the player's
 * premium state. The whole object is hidden when subscriptions are turned off. The check runs
 * again on every PremiumStateChangedEvent. A click plays the button sound and hands the click to
 * the premium manager.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Widgets;
using UnityEngine;

namespace UI.Widgets.Premium
{
    public class PremiumWidgetUI : WidgetPanel
    {
        [SerializeField] private GameObject _activeState;
        [SerializeField] private GameObject _disabledState;
        
        public void Initialize()
        {
            UpdateActivity();
        }

        private void UpdateActivity()
        {
            // The subscriptions check comes first, so the active or disabled look is applied only
            // while subscriptions are enabled.
            if (!GameSession.PremiumManager.IsSubscriptionsEnabled())
            {
                gameObject.SetActive(false);
                return;
            }

            SetActivity(GameSession.PlayerProgress.PremiumState.IsActive);
        }

        [UIAction]
        public void OnClick()
        {
            GameSession.SoundController.PlaySound(AudioClipName.button_click, 1, 1);
            GameSession.PremiumManager.OnWidgetClick();
        }

        /// <summary>
        /// The two state objects are always set opposite to each other, so exactly one look is
        /// active.
        /// </summary>
        public void SetActivity(bool active)
        {
            _activeState.SetActive(active);
            _disabledState.SetActive(!active);
        }
        
        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            if (e is PremiumStateChangedEvent)
            {
                UpdateActivity();
            }
        }
    }
}
