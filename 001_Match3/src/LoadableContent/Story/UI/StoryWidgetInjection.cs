/*
 * Places the story in the town: the injection carries the model and builds the prefab path from
 * its TemplateID, and the widget reads the model back from the injection. A click with the
 * tutorial complete tracks it and posts a load-stories event, while a click with the tutorial only
 * initiated tracks it and opens the info screen. Otherwise the click clears the event chain and
 * runs the town tutorial entry on its own. The widget click event is posted only in the first two
 * cases.
 */
using UI.Components.Module;
using UI.Widgets;
using Utils;

namespace LoadableContent.Story.UI
{
    public class StoryWidgetInjection : ModuleInjection
    {
        public readonly StoryModel Model;

        public StoryWidgetInjection(StoryModel model, string prefab, string rootID) :
            base($"Stories/{model.TemplateID}/Prefabs/Inject/{prefab}", rootID, model.ID, 1)
        {
            Model = model;
        }
    }

    public class StoryWidget : Widget
    {
        private StoryModel _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = ((StoryWidgetInjection) injection).Model;
            
            Initialize(session, _model.GetTimer);
        }

        [global::UI.UIAction]
        public override void OnClick()
        {
            base.OnClick();
            
            if (_model.TutorialComplete || _model.TutorialInitiate)
            {
                _model.TrackAction("ICON_CLICK");

                if (_model.TutorialComplete)
                {
                    Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Stories.LoadStoriesEvent(_model));
                }
                else
                {
                    _model.ShowInfo();
                }
                
                Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Town.WidgetEvent("WidgetEvent.CLICKED", this));
            }
            else
            {
                // Clearing first leaves the tutorial as the only queued entry when the chain runs.
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.StoriesTownTutorial(GameSession, _model));
                GameSession.EventChainManager.ExecuteChain();
            }
        }
    }
}
