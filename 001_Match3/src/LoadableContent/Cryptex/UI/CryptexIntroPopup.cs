/*
 * Intro popup for the Cryptex event. It reports "show" when bound and "play" when the play button
 * is pressed. Play clears the pending event chain, marks the tutorial done, saves progress and
 * closes the popup, then opens level select with a Saga context unless it is already visible.
 * Closing resumes the event chain.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Core.Popup;
using Match3;
using Resumers = SelfOrderableEventChain.Resumers;

namespace LoadableContent.Cryptex.UI
{
    public class CryptexIntroPopup : Popup
    {
        private CryptexModel _model;

        /// <summary>
        /// Must be called before the popup is used, because the click handler reads _model.
        /// </summary>
        public void Initialize(CryptexModel model)
        {
            base.Initialize();
            _model = model;
            _model.Tracker.TrackPopupAction(model, "show");
        }

        [global::UI.UIAction]
        public void OnClickPlay()
        {
            _model.Tracker.TrackPopupAction(_model, "play");
            GameSession.EventChainManager.Clear();
            GameSession.PlayerProgress.CryptexState.TutorialCompleteState = true;
            GameSession.PlayerProgress.SavePlayerProgress();
            Close();
            if (!UiManager.IsVisible<global::UI.SelectLevelUI.SelectLevelUI>())
            {
                var context = GameSession.Match3ContextKeeper.CreateContext(Match3ContextType.Saga);
                UIEventManager.OnEvent(new OpenSelectLevelEvent(true, context));
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            GameSession.EventChainManager.ResumeChain(new Resumers.StandardChainResumer());
        }
    }
}
