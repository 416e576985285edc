/*
 * Town tutorial window that points the player at the puzzle widget on TownMainUI. Initialize hides
 * the selector and draws an empty highlight. Half a second later it highlights the widget's visual
 * pivot, moves the selector onto the widget and redraws the highlight at the window scale.
 * OnDisable releases the highlight.
 */
using System;
using Weldavo.Timing;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers;
using GameEvents.Puzzle.Logic;
using Newtonsoft.Json;
using SelfOrderableEventChain;
using UI.Components.Module;
using UI.ExitLevelUI.SelectLevelUI;
using UI.HighlightUI;
using UI.TownMainUI;
using UI.Widgets.PuzzleWidget;
using UnityEngine;
using UI;
using Weldavo.Core;
using Garrorex.UI;
using UI.Bank;
using UI.Shop;
using UniRx;

namespace GameEvents.Puzzle.UI
{
    public class PuzzleCNYTownTutorialUI : WindowUIBase, IAlwaysVisibleUI, IRaycastBlocker, IExitGameBlocker
    {
        public UIHighlighter UiHighlighter;
        public Transform Selector;
        public HighlightOperatorBehaviour Highlighter;

        protected override ScreenUIBase ScreenBasedOn()
        {
            return UiManager.GetUI<TownMainUI>(false);
        }

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            Selector.gameObject.SetActive(false);
            Highlighter.DrawEmpty();

            // Observable.Timer fires once after 0.5 s, so the widget is looked up only then and
            // not during Initialize.
            Observable
                .Timer(TimeSpan.FromSeconds(0.5))
                .Subscribe(l =>
                {
                    Selector.gameObject.SetActive(true);
                    var widget = UiManager.GetUI<TownMainUI>(false).PuzzleWidget;
                    UiHighlighter.Highlight(widget.GetVisualPivot().gameObject);
                    Selector.transform.position = widget.transform.position;

                    Highlighter.Draw(GetScale());
                });
            
            return this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Releasing here keeps the widget highlight from outliving the window.
            UiHighlighter.Release(true);
        }
    }
}
