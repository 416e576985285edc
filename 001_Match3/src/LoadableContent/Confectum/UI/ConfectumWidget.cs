/*
 * Widget whose timer reads the model's GetTimer. A click shows the model and raises a clicked
 * event once the tutorial has been started or completed. Otherwise the click replaces the event
 * chain with the tutorial followed by a level start.
 */
using Welrafen.MCMU.GD;
using UI;
using UI.Components.Module;
using UI.Widgets;

namespace LoadableContent.Confectum.UI
{
    public class ConfectumWidget : Widget
    {
        private ConfectumModel _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = (injection as ConfectumWidgetInjection)!.Model;

            Initialize(session, _model.GetTimer);
        }

        [UIAction]
        public override void OnClick()
        {
            base.OnClick();

            if (_model.TutorialComplete || _model.TutorialInitiate)
            {
                _model.Show();
                
                Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Town.WidgetEvent("WidgetEvent.CLICKED", this));
            }
            else
            {
                // The chain is cleared first so that only these two entries run, with the tutorial
                // before the level start.
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.Confectum.ConfectumTutorial(_model));
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.StartLevel());
                GameSession.EventChainManager.ExecuteChain();
            }
        }
    }
}
