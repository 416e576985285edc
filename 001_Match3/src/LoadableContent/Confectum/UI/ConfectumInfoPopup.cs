/*
 * Popup that, when Play is pressed, completes the model's tutorial, closes itself and resumes the
 * event chain. It then opens the saga level selection unless that screen is already visible.
 */
using UI;
using UI.Core.Popup;
using UI.SelectLevelUI;

namespace LoadableContent.Confectum.UI
{
    public class ConfectumInfoPopup : Popup
    {
        private ConfectumModel _model;

        public void Initialize(ConfectumModel model)
        {
            Initialize();

            _model = model;
        }

        [UIAction]
        public void OnClickPlay()
        {
            // The chain is cleared before Close runs, because Close resumes the chain and that
            // resume then acts on the emptied chain.
            GameSession.EventChainManager.Clear();
            _model.CompleteTutorial();
            Close();
            if (!UiManager.IsVisible<SelectLevelUI>())
            {
                var context = GameSession.Match3ContextKeeper.CreateContext(global::Match3.Match3ContextType.Saga);
                Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Town.OpenSelectLevelEvent(true, context));
            }
        }

        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
