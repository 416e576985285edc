/*
 * Tutorial overlay that points at the magic pouch widget on the town screen. On initialize it
 * hides the selector and draws an empty highlight. Half a second later it moves the selector onto
 * the first magic pouch widget, draws the highlight, and highlights that widget's visual pivot. It
 * destroys itself when a click event comes from a magic pouch widget, and releases the highlight
 * when disabled.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using Garrorex.UI;
using UI;
using UI.HighlightUI;
using UI.TownMainUI;
using UniRx;
using UnityEngine;

namespace LoadableContent.MagicPouch.UI
{
    public class MagicPouchTutorialScreen : WindowUIBase, IAlwaysVisibleUI, IRaycastBlocker, IExitGameBlocker
    {
        public UIHighlighter UIHighlighter;
        public Transform Selector;
        public HighlightOperatorBehaviour Highlighter;

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            Selector.gameObject.SetActive(false);
            Highlighter.DrawEmpty();

            Observable.Timer(System.TimeSpan.FromSeconds(0.5f))
                .Subscribe(l =>
                {
                    var townMainUI = UiManager.GetUI<TownMainUI>();
                    // Indexing with [0] requires at least one magic pouch widget to be present
                    // when the timer fires.
                    var widget = townMainUI.GetWidgets<MagicPouchWidget>()[0];
                    Selector.gameObject.SetActive(true);
                    Selector.transform.position = widget.transform.position;
                    Highlighter.Draw(GetScale());
                    UIHighlighter.Highlight(widget.GetVisualPivot().gameObject);
                });

            return this;
        }

        protected override ScreenUIBase ScreenBasedOn()
        {
            return UiManager.GetUI<TownMainUI>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIHighlighter.Release();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            
            if (e is WidgetEvent {Type: WidgetEvent.CLICKED, Widget: MagicPouchWidget})
            {
                Destroy();
            }
        }
    }
}
