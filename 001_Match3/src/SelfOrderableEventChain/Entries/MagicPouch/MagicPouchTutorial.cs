/*
 * Runs the magic pouch tutorial. On enter it flags the model and puts a HighlightScreen over the
 * pouch widget of the town main UI. A click on a MagicPouchWidget destroys that screen, and on
 * exit the model's tutorial is completed.
 */
namespace SelfOrderableEventChain.Entries.MagicPouch
{
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using LoadableContent.MagicPouch;
    using LoadableContent.MagicPouch.UI;
    using UI.HighlightUI;
    using UI.TownMainUI;

    internal class MagicPouchTutorial : ChainEntryStandard
    {
        private readonly MagicPouchModel _model;
        /// <summary>
        /// This field is set only when CreateUI's callback runs, so it stays null until the screen
        /// exists. OnUIEvent checks for that.
        /// </summary>
        private HighlightScreen _screen;

        public MagicPouchTutorial(MagicPouchModel model) : base(ChainEntryId.tutorial_MAGIC_POUCH)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _model.TutorialInitiate = true;
            UiManager.CreateUI<HighlightScreen>(GameSession, path: Utils.UIPath.FromType<HighlightScreen>(),
                (screen) =>
                {
                    // The widget is looked up by the model's ID at callback time, so TownMainUI
                    // must already hold a widget for that ID.
                    var widget = UiManager.GetUI<TownMainUI>().GetWidget(_model.ID);
                    _screen = screen;
                    _screen.Initialize(widget.gameObject, "pouch.tutorial.bubble");
                    _screen.Show();
                });
        }

        public override void OnUIEvent(UIEventBase e)
        {
            base.OnUIEvent(e);

            // All four conditions must hold. For example, a click on another widget type leaves
            // the screen in place.
            if (e is WidgetEvent widgetEvent
                && widgetEvent.Type == "WidgetEvent.CLICKED"
                && widgetEvent.Widget is MagicPouchWidget
                && _screen != null)
            {
                _screen.Destroy();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            _model.CompleteTutorial();
        }

        public override bool IsInstant() => false;
    }
}
