/*
 * Tutorial chain entry for Confectum. On enter it flags the model's tutorial as started and
 * highlights the model's widget on the town screen with a bubble. Clicking the Confectum widget
 * removes the highlight; leaving the entry completes the tutorial on the model. This entry does
 * not resume the chain itself.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Confectum;
using LoadableContent.Confectum.UI;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Entries.Expeditions;
using SelfOrderableEventChain.Resumers;
using UI;
using UI.HighlightUI;
using UI.TownMainUI;
using UI.Widgets;
using UnityEngine;
using Utils;

namespace SelfOrderableEventChain.Entries.Confectum
{
    internal class ConfectumTutorial : ChainEntryStandard
    {
        private readonly ConfectumModel _model;
        private HighlightScreen _screen;
        
        public ConfectumTutorial(ConfectumModel model)
            : base(ChainEntryId.tutorial_MAGIC_POUCH) {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _model.TutorialInitiate = true;
                   UiManager.CreateUI<HighlightScreen>(GameSession, UIPath.FromType<HighlightScreen>(), screen =>
                       {
                            // Looks up the town widget registered under the model's ID; the
                            // highlight is attached to its game object.
                            Widget widget = UiManager.GetUI<TownMainUI>(false).GetWidget(_model.ID);
                            
                            _screen = screen;
                            _screen.Initialize(widget.gameObject, "confectum.tutorial.bubble");
                            _screen.Show();
                        });
        }

        public override void OnUIEvent(UIEventBase e)
        {
            base.OnUIEvent(e);
            
            if (e is WidgetEvent widgetEvent)
            {
                if (widgetEvent.Type == "WidgetEvent.CLICKED" && widgetEvent.Widget is ConfectumWidget)
                {
                    // The screen is created asynchronously, so a click before the callback ran
                    // finds _screen still null.
                    if (_screen != null)
                    {
                        _screen.Destroy();
                    }
                }
            }
        }
        
        public override void OnExit()
        {
            base.OnExit();
            // The tutorial is marked complete only when the chain moves past this entry.
            _model.CompleteTutorial();
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
