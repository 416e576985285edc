/*
 * Runs the first town tutorial in two pages. Page one highlights the town screen's play button. An
 * OpenSelectLevelEvent switches to page two, which highlights the level selection play button. A
 * SelectLevelPlayButtonClicked event hides the pages, destroys the window and runs the command
 * that marks the initial tutorial completed. Each page logs its first-session funnel step only
 * when the session is the first one.
 */
using System;
using UI.HighlightUI;
using UI.SafeArea;
using UI.TownMainUI;
using UniRx;
using UnityEngine;
using Events.UIEvents;
using Welrafen.Analytics;
using Events.UIEvents.Town;

namespace UI.TownTutorial1UI
{
    public class TownTutorial1UI : WindowUIBase, IAlwaysVisibleUI
    {
        public GameObject Page1;
        public GameObject Page2;

        public GameObject Hand1;
        public GameObject Hand2;

        public HighlightOperatorBehaviour Operator1;
        public HighlightOperatorBehaviour Operator2;

        public Garrorex.UI.UIHighlighter UiHighlighter;
        
        public SafeAreaModule SaveAreaModule;

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            // Adjusts for the safe area before the first page is laid out.
            SaveAreaModule.Initialize(GameSession.DeviceManager.IsIPhoneX);
            SetPage1();
            return this;
        }

        void DisablePages()
        {
            Page1.SetActive (false);
            Page2.SetActive (false);
            UiHighlighter.Release (false);
        }

        [Sirenix.OdinInspector.Button]
        public void SetPage1()
        {
            if(GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.StartLevelButtonShown, null));
            }
            DisablePages();
            var ui = UiManager.GetUI<TownMainUI.TownMainUI>(false);
            // Aligns this overlay with the town screen before its play button is highlighted.
            SetupScreen (ui);
            UiHighlighter.Highlight (ui.PlayButton.gameObject);
            Page1.SetActive (true);

            // Drawing is deferred by one frame, after the highlight and page activation. Page one
            // scales by GetScale, while page two below uses a fixed 1.
            Observable.NextFrame ().Subscribe (unit =>
            {
                Operator1.Draw (GetScale ());
            });
        }

        [Sirenix.OdinInspector.Button]
        public void SetPage2()
        {
            if(GameSession.firstSession)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.StartLevelPopupShown, null));
            }
            DisablePages();
            var ui = UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false);
            SetupScreen (ui);
            UiHighlighter.Highlight (ui.PlayButton.gameObject);
            Page2.SetActive (true);

            Observable.NextFrame ().Subscribe (unit =>
            {
                Operator2.Draw (1f);
            });
        }

        protected override void OnUiEvent (UIEventBase e)
        {
            base.OnUiEvent (e);
            switch (e)
            {
                case OpenSelectLevelEvent ev:
                    SetPage2();
                    break;
                case SelectLevelPlayButtonClicked play:
                    DisablePages();
                    Destroy();
                    // The completion command runs right after Destroy, in the same event handler.
                    var command = new SetInitialTutorialCompletedState (true);
                    GameSession.CommandProcessor.Execute (command);
                    break;
            }
        }
    }
}
