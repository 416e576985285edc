/*
 * Tutorial overlay on the stories HUD. After half a second it highlights the first level button of
 * the current map and moves the selector onto it. A level button click event or a miss click marks
 * the scene tutorial done, saves, and destroys the overlay. Disabling it releases the highlight.
 */
using System;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using Events.UIEvents.Stories;
using LoadableContent.Core;
using LoadableContent.Story;
using LoadableContent.Story.UI;
using Garrorex.UI;
using UI.Stories.LoadingUI;
using UI.TownMainUI;
using UI.Widgets;
using UniRx;
using UnityEngine;
using Utils;

namespace UI.StoriesTownTutorialUI
{
    public class StoriesSceneTutorialUI : ScreenUIBase, IAlwaysVisibleUI, IRaycastBlocker, IExitGameBlocker
    {
        public UIHighlighter UiHighlighter;
        public Transform Selector;
        public HighlightUI.HighlightOperatorBehaviour Highlighter;

        private StoryModel _model;

        /// <summary>
        /// Positions this screen relative to the stories HUD.
        /// </summary>
        protected override ScreenUIBase ScreenBasedOn()
        {
            return UiManager.GetUI<StoriesHUDUI>();
        }
        
        public ScreenUIBase Initialize(StoryModel model)
        {
            _model = model;

            Initialize();

            // The selector stays hidden and the highlight stays empty until the delayed step runs.
            Selector.gameObject.SetActive(false);
            Highlighter.DrawEmpty();
            
            // The delay lets the HUD's map build its level buttons. Button 0 must exist by then,
            // or the indexing throws.
            Observable.Timer(TimeSpan.FromSeconds(0.5))
                .Subscribe(l =>
                    {
                        Selector.gameObject.SetActive(true);

                        var storiesHUDUI = UiManager.GetUI<StoriesHUDUI>();
                        var target = storiesHUDUI.MapController.GetCurrent().LevelButtons[0].gameObject;
                        UiHighlighter.Highlight(target, null);
                        Selector.transform.position = target.transform.position;
                        
                        // Draws the highlight shape at this screen's scale around the target.
                        Highlighter.Draw(GetScale());
                    }
                )
                .AddTo(this);
            return this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Releases the highlighted target each time the overlay is disabled, including on
            // Destroy.
            UiHighlighter.Release();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            
            // Any level button click ends the tutorial, whichever button was pressed.
            if (e is LevelButtonClicked)
            {
                Complete();
            }
        }

        private void Complete()
        {
            _model.CompleteSceneTutorialAndSave();
            Destroy();
        }
        
        [UIAction]
        public void OnMissClick()
        {
            Complete();
        }
    }
}
