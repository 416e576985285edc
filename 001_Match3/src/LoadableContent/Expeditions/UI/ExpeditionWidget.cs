/*
 * Town icon for the expedition. It reads its model from the injection and routes clicks by
 * tutorial progress. Once the tutorial is complete, a click tracks the action and enters the
 * expedition. If the tutorial was started but not finished, the click is tracked and a WidgetEvent
 * is raised. On the first click ever, it marks the tutorial as started and runs a fresh event
 * chain that holds only the expedition town tutorial.
 */
#region

using LoadableContent.Core;
using Events.UIEvents;
using Events.UIEvents.Town;
using SelfOrderableEventChain.Entries.Expeditions;
using UI;
using UI.Components.Module;
using UI.Widgets;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionWidget : Widget
    {
        private ExpeditionModel _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            // The injection is cast directly, so any other injection type throws
            // InvalidCastException. The model's GetTimer method is passed on to the base widget.
            _model = ((ExpeditionWidgetInjection) injection).Model;
            Initialize(session, _model.GetTimer);
        }

        [UIAction]
        public override void OnClick()
        {
            base.OnClick();
            if (_model.TutorialComplete)
            {
                _model.TrackAction("ICON_CLICK");
                _model.Enter();
            }
            else
            {
                if (_model.TutorialInitiate)
                {
                    _model.TrackAction("ICON_CLICK");
                    UIEventManager.OnEvent(new WidgetEvent("WidgetEvent.CLICKED", this));
                }
                else
                {
                    _model.TutorialInitiate = true;
                    GameSession.EventChainManager.Clear();
                    GameSession.EventChainManager.EventsChain.Add(
                        new ExpeditionsTownTutorial(_model)
                    );
                    GameSession.EventChainManager.ExecuteChain();
                }
            }
        }
    }
}
