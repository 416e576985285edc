/*
 * Popup showing expedition stars. It reports its opening and closing to the expedition session it
 * was given. On play, it closes itself, tracks the tutorial step if the hand is visible, and
 * raises an OpenSelectLevelEvent for an expedition match-3 level with no preselected booster.
 * Initialize must be called before the popup closes, because OnClosed sends through the stored
 * session.
 */
#region

using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.Town;
using Expeditions.Map.Events;
using LoadableContent.Expeditions.UI;
using Match3;
using UI;
using UI.Core.Popup;
using UnityEngine;

#endregion

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionsStarsUI : ExpeditionsPopup
    {
        private global::Expeditions.Managers.ExpeditionSession _expeditionSession;
        public GameObject PlayButton;
        public GameObject TUTORIAL_TEMP_Hand;

        public void Initialize(global::Expeditions.Managers.ExpeditionSession expeditionSession)
        {
            // The base popup is initialized with the session's model before the session is stored
            // and notified.
            Initialize(expeditionSession.ExpeditionModel);
            _expeditionSession = expeditionSession;
            _expeditionSession.SendEvent(new ExpeditionsStarsUIInitialized());
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            _expeditionSession.SendEvent(new ExpeditionsStarsUIClosed());
        }

        [UIAction]
        public void OnPlayClicked()
        {
            PlayButtonSound();
            Close();

            if (TUTORIAL_TEMP_Hand.gameObject.activeSelf)
                _model.Tracker.TrackTutorial("stars_ui", "play_click");
            UIEventManager.OnEvent(new OpenSelectLevelEvent(true, Match3ContextType.Expeditions, StartBoosterType.None, false));
        }
    }
}
