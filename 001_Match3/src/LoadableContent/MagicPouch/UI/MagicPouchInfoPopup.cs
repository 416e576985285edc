/*
 * Pouch info popup. Its play button ends the tutorial and opens level select when that screen is
 * not already showing. Closing it, by any route, resumes the paused event chain.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.MagicPouch;
using UI.Core.Popup;
using UI.SelectLevelUI;
using UI;

namespace LoadableContent.MagicPouch.UI
{
    public class MagicPouchInfoPopup : Popup
    {
        private MagicPouchModel _model;

        /// <summary>
        /// The base Initialize runs first, then the model is stored for the button handler.
        /// </summary>
        public void Initialize(MagicPouchModel model)
        {
            Initialize();
            _model = model;
        }

        [UIAction]
        public void OnClickPlay()
        {
            // The chain is cleared before Close resumes it, so no queued entries continue after
            // play is pressed.
            GameSession.EventChainManager.Clear();
            
            _model.CompleteTutorial();
            
            Close();
            
            if (!UiManager.IsVisible<global::UI.SelectLevelUI.SelectLevelUI>())
            {
                var match3Ctx = GameSession.Match3ContextKeeper.CreateContext(Match3.Match3ContextType.Saga);
                UIEventManager.OnEvent(new OpenSelectLevelEvent(true, match3Ctx));
            }
        }

        public override void Close()
        {
            base.Close();
            
            // Runs after the base close, so the chain resumes only once the popup is gone.
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
