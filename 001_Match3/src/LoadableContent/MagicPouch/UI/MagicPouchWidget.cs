/*
 * Pouch widget on the main screen. Once the tutorial is complete or has started, a click opens the
 * info popup; before that, it runs the tutorial followed by a level start.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Components.Module;
using UI.Widgets;
using UI;

namespace LoadableContent.MagicPouch.UI
{
    public class MagicPouchWidget : Widget
    {
        private MagicPouchModel _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = ((MagicPouchWidgetInjection) injection).Model;
            Initialize(session, _model.GetTimer);
        }

        [UIAction]
        public override void OnClick()
        {
            base.OnClick();

            // Before the tutorial, the chain is cleared and rebuilt, so the tutorial entry runs
            // first and StartLevel follows it.
            if (_model.TutorialComplete || _model.TutorialInitiate)
            {
                _model.Show();
                UIEventManager.OnEvent(new WidgetEvent("WidgetEvent.CLICKED", this));
            }
            else
            {
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.MagicPouch.MagicPouchTutorial(_model));
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.StartLevel());
                GameSession.EventChainManager.ExecuteChain();
            }
        }
    }
}
