/*
 * A tutorial overlay that points at the fortune wheel widget on the town main screen. Initialize
 * hides the selector and draws an empty highlight. After a one-second timer, it looks up the
 * widget, highlights it, moves the selector onto it and draws the highlight. The window destroys
 * itself when an OpenFortuneWheelWindowEvent arrives.
 */
using System;
using Events.UIEvents;
using Garrorex.UI;
using UI.HighlightUI;
using UI.TownMainUI;
using UI.Widgets.FortuneWheel;
using UniRx;
using UnityEngine;

namespace UI.FortuneWheelTutorialUI
{
    public class FortuneWheelTutorialUI : WindowUIBase, IAlwaysVisibleUI, IRaycastBlocker, IExitGameBlocker
    {
        public UIHighlighter UiHighlighter;
        public Transform Selector;
        public HighlightOperatorBehaviour Highlighter;

        protected override ScreenUIBase ScreenBasedOn()
        {
            return UiManager.GetUI<TownMainUI.TownMainUI>();
        }

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            Selector.gameObject.SetActive(false);
            Highlighter.DrawEmpty();
            // Nothing is pointed at during the first second. The widget's position is read only
            // when the timer fires.
            Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(l =>
            {
                Selector.gameObject.SetActive(true);
                var fortuneWheel =
                    UiManager.GetUI<TownMainUI.TownMainUI>().GetWidget(nameof(FortuneWheelWidget));
                UiHighlighter.Highlight(fortuneWheel.gameObject);
                Selector.transform.position = fortuneWheel.transform.position;
                Highlighter.Draw(GetScale());
            });
            return this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The highlight is released whenever the window is disabled, including when it is
            // destroyed by the wheel-open event.
            UiHighlighter.Release(true);
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            if (e is OpenFortuneWheelWindowEvent)
            {
                Destroy();
            }
        }
    }
}
