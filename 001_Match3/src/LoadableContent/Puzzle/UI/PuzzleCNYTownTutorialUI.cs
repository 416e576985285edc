/*
 * Town tutorial overlay for the puzzle widget. It opens with the selector hidden and the highlight
 * empty. Half a second later it finds the widget by the model's ID, highlights it and moves the
 * selector onto it. Disabling the window releases the highlight.
 */
using System;
using LoadableContent.Puzzle.Logic;
using Garrorex.UI;
using UI;
using UI.TownMainUI;
using UniRx;
using UnityEngine;

namespace LoadableContent.Puzzle.UI
{
    public class PuzzleCNYTownTutorialUI : WindowUIBase, IAlwaysVisibleUI, IRaycastBlocker, IExitGameBlocker
    {
        public UIHighlighter UiHighlighter;
        public Transform Selector;
        public global::UI.HighlightUI.HighlightOperatorBehaviour Highlighter;
        
        /// <summary>
        /// Bases the window on the town screen, which is where the highlighted widget is found.
        /// </summary>
        protected override ScreenUIBase ScreenBasedOn()
        {
            return UiManager.GetUI<TownMainUI>() as ScreenUIBase;
        }
        
        public WindowUIBase Initialize(PuzzleModel model)
        {
            Initialize();
            Selector.gameObject.SetActive(false);
            Highlighter.DrawEmpty();
            
            // The delay gives the town widget time to exist before it is looked up; if GetWidget
            // returns null, the callback throws.
            Observable.Timer(TimeSpan.FromSeconds(.5f))
                .Subscribe(_ =>
                {
                    Selector.gameObject.SetActive(true);
                    
                    var puzzleWidget = UiManager.GetUI<TownMainUI>().GetWidget(model.ID);
                    
                    UiHighlighter.Highlight(puzzleWidget.gameObject);
                
                    Selector.transform.position = puzzleWidget.transform.position;
                    Highlighter.Draw(GetScale());
                });
            
            return this;
        }

        /// <summary>
        /// Releasing here covers any route that disables the window.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            UiHighlighter.Release(true);
        }
    }
}
