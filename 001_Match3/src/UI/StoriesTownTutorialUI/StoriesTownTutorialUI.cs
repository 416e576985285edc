/*
 * Town tutorial window pointing at a story's widget on the town main UI. After half a second it
 * highlights the widget whose ID matches the model and moves the selector onto it. Its hint text
 * inserts the localized story title into a localized template. A click on any story widget marks
 * the tutorial done, saves, and destroys the window.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using Events.UIEvents.Stories;
using Events.UIEvents.Town;
using LoadableContent.Core;
using LoadableContent.Story;
using LoadableContent.Story.UI;
using Garrorex.UI;
using UI.TownMainUI;
using UI.Widgets;
using UniRx;
using UnityEngine;
using Utils;

namespace UI.StoriesTownTutorialUI
{
    public class StoriesTownTutorialUI : WindowUIBase, IAlwaysVisibleUI, IRaycastBlocker, IExitGameBlocker
    {
        public UIHighlighter UiHighlighter;
        public Transform Selector;
        public HighlightUI.HighlightOperatorBehaviour Highlighter;
        
        private StoryModel _model;
        
        public TextComponentProxy Text;

        protected override ScreenUIBase ScreenBasedOn()
        {
            // Positions this window relative to the town main UI.
            return UiManager.GetUI<TownMainUI.TownMainUI>();
        }

        public WindowUIBase Initialize(StoryModel model)
        {
            _model = model;

            Initialize();

            Selector.gameObject.SetActive(false);
            Highlighter.DrawEmpty();
            
            // After the delay, the widget is looked up by the model's ID. If no widget matches,
            // target is null and the next line throws.
            Observable.Timer(TimeSpan.FromSeconds(0.5))
                .Subscribe(l =>
                    {
                        Selector.gameObject.SetActive(true);
                        Widget target = UiManager.GetUI<TownMainUI.TownMainUI>().GetWidget(model.ID);
                        UiHighlighter.Highlight(target.gameObject, null);
                        Selector.transform.position = target.transform.position;
                        
                        Highlighter.Draw(GetScale());
                    }
                );

            // The hint template's {0} placeholder receives the localized title. A template without
            // a placeholder is shown unchanged.
            var hintTextId = "town.event.tutorial.hint_1";
            var l = LocaleManager.Instance.Localize(hintTextId);
            var lastPart = LocaleManager.Instance.Localize("stories.info.detective.title");
            Text.text = string.Format(l, lastPart);
            return this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Releases the highlighted widget each time the window is disabled, including on
            // Destroy.
            UiHighlighter.Release();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);

            // Matches only clicked widget events whose widget is a StoryWidget. Clicks on other
            // widgets leave the tutorial open.
            if (e is WidgetEvent {Type: "WidgetEvent.CLICKED"} we && we.Widget is StoryWidget)
            {
                _model.CompleteTutorialAndSave();
                Destroy();
            }
        }
    }
}
