/*
 * Switches a premium widget between its active and disabled visuals to match the player's premium
 * state, and passes clicks to the premium manager. The visual is set in Initialize and refreshed
 * whenever a PremiumStateChangedEvent comes in through the UI event stream.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using UnityEngine;

namespace Assets.Scripts.UI.Widgets.Premium
{
    public class PremiumWidgetUI : WidgetBase
    {
        [SerializeField] private GameObject _activeState;
        [SerializeField] private GameObject _disabledState;

        public void Initialize()
        {
            UpdateActivity();
        }

        private void UpdateActivity()
        {
            SetActivity(GameSession.PlayerProgress.PremiumState.IsActive);
        }

        [global::UI.UIAction]
        public void OnClick()
        {
            GameSession.SoundController.PlaySound(AudioClipName.button_click);

            GameSession.PremiumManager.OnWidgetClick();
        }

        /// <summary>
        /// Only one of the two state objects is visible at a time: true shows _activeState and
        /// hides _disabledState, and false does the reverse.
        /// </summary>
        public void SetActivity(bool active)
        {
            _activeState.SetActive(active);
            _disabledState.SetActive(!active);
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            // The base handler runs first, and only premium state changes cause a refresh here.
            base.OnUiEvent(e);

            if (e is PremiumStateChangedEvent)
            {
                UpdateActivity();
            }
        }
    }
}
