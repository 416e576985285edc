/*
 * Shows a tutorial window over the level selection screen that points at one start-booster slot.
 * TryShow walks the three booster types in a fixed order. A type opens the window only if
 * StartBoostersInfo.IsTutorialFree allows it and the static dictionary has no entry for it yet, so
 * each type appears at most once while that dictionary lives. Initialize turns on the matching
 * page, highlights the slot, and stops the selection screen from being closed. When a
 * SelectLevelBoosterSelected event arrives, the saved closable flag is restored, the highlight is
 * released and the window destroys itself.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Match3;
using UI.HighlightUI;
using UI.ExitLevelUI.SelectLevelUI;
using UniRx;
using UnityEngine;
using Utils;

namespace UI.StartBoostersTutorialUI
{
    public class StartBoostersTutorialUI : WindowUIBase, IAlwaysVisibleUI
    {
        public GameObject Booster1;
        public GameObject Booster2;
        public GameObject Booster3;

        public HighlightOperatorBehaviour Operator1;
        public HighlightOperatorBehaviour Operator2;
        public HighlightOperatorBehaviour Operator3;

        public Garrorex.UI.UIHighlighter UiHighlighter;

        /// <summary>
        /// Static, so the entries outlive every window instance. Only the presence of a key is
        /// checked; the stored bool is never read.
        /// </summary>
        private static Dictionary<StartBoosterType, bool> IsTutorialShowedThisSession = new Dictionary<StartBoosterType, bool>();
        
        /// <summary>
        /// Holds the selection screen's closable flag as it was before the first Initialize call.
        /// Nothing else writes it, so it is only valid while selectLevelUIClosableSaved is true.
        /// </summary>
        private bool selectLevelUIWasPhysicalClosable;
        private bool selectLevelUIClosableSaved;

        /// <summary>
        /// Ties this window to the level selection screen it overlays.
        /// </summary>
        protected override ScreenUIBase ScreenBasedOn()
        {
            return UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false);
        }

        public new WindowUIBase Initialize(StartBoosterType booster)
        {
            base.Initialize();
            // A type other than these three, such as None, turns on no page, but the selection
            // screen is still made non-closable below.
            if (booster == StartBoosterType.BombAndCross) SetBooster1();
            if (booster == StartBoosterType.Rainbow) SetBooster2();
            if (booster == StartBoosterType.RainbowAndBlast) SetBooster3();
            // Captures the flag only once per show cycle. Example: the first call saves true and
            // then sets false. A second call before the booster event would otherwise save that
            // false, and the screen would stay non-closable after restore.
            if (!selectLevelUIClosableSaved)
            {
                selectLevelUIWasPhysicalClosable = UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false).IsPhysicalClosableFlag;
                selectLevelUIClosableSaved = true;
            }
            UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false).SetPhysicalClosable(false);
            return this;
        }
        
        /// <summary>
        /// Each type that passes its checks calls Initialize with that booster. Every eligible
        /// type, not just the first, gets its chance to run.
        /// </summary>
        public static void TryShow(GameSession gameSession, Match3ContextBase match3Context)
        {
            TryShow(StartBoosterType.BombAndCross, gameSession, match3Context);
            TryShow(StartBoosterType.Rainbow, gameSession, match3Context);
            TryShow(StartBoosterType.RainbowAndBlast, gameSession, match3Context);
        }

        private static void TryShowUI(StartBoosterType booster, GameSession gameSession)
        {
            // Marks the type as shown before the window is created. Any later call for the same
            // type returns here, even if showing failed.
            if (!IsTutorialShowedThisSession.ContainsKey(booster))
            {
                IsTutorialShowedThisSession.Add(booster, true);
            }
            else
            {
                return;
            }

            UiManager
                .GetOrCreateUi<StartBoostersTutorialUI>(gameSession)
                .Initialize(booster)
                .ShowWindow();
        }

        private static void TryShow(StartBoosterType booster, GameSession gameSession, Match3ContextBase match3Context)
        {
            // The gate uses the player session, the booster type and the context's
            // CanShowBoostersTutorial flag.
            if (StartBoostersInfo.IsTutorialFree(gameSession, booster, match3Context.CanShowBoostersTutorial))
            {
                TryShowUI(booster, gameSession);
            }
        }

        /// <summary>
        /// Hides every page and releases the highlight with false. The closing path in OnUiEvent
        /// passes true instead.
        /// </summary>
        void DisablePages()
        {
            Booster1.SetActive (false);
            Booster2.SetActive (false);
            Booster3.SetActive (false);
            UiHighlighter.Release (false);
        }

        [Sirenix.OdinInspector.Button]
        public void SetBooster1()
        {
            DisablePages();
            Booster1.SetActive (true);
            var ui = UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false);
            // Slot 0 belongs to Booster1, so startBoostersSlots needs at least three entries for
            // all three pages.
            var obj = ui.startBoostersSlots[0].gameObject;
            UiHighlighter.Highlight (obj);

            // Drawing is pushed to the next frame through UniRx, so it runs after this frame's
            // page activation and highlight.
            Observable.NextFrame ().Subscribe (unit =>
            {
                Operator1.Draw (GetScale ());
            });
        }

        [Sirenix.OdinInspector.Button]
        public void SetBooster2()
        {
            DisablePages();
            Booster2.SetActive (true);
            var ui = UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false);
            var obj = ui.startBoostersSlots[1].gameObject;
            UiHighlighter.Highlight (obj);

            Observable.NextFrame ().Subscribe (unit =>
            {
                Operator2.Draw (GetScale ());
            });
        }

        [Sirenix.OdinInspector.Button]
        public void SetBooster3()
        {
            DisablePages();
            Booster3.SetActive (true);
            var ui = UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false);
            var obj = ui.startBoostersSlots[2].gameObject;
            UiHighlighter.Highlight (obj);

            Observable.NextFrame ().Subscribe (unit =>
            {
                Operator3.Draw (GetScale ());
            });
        }

        protected override void OnUiEvent (UIEventBase e)
        {
            base.OnUiEvent (e);
            switch (e)
            {
                case SelectLevelBoosterSelected play:
                    // Restores the flag first and then clears the saved marker, so the next
                    // Initialize captures a fresh value.
                    UiManager.GetUI<SelectLevelUI.SelectLevelUI>(false).SetPhysicalClosable(selectLevelUIWasPhysicalClosable);
                    selectLevelUIClosableSaved = false;
                    UiHighlighter.Release (true);
                    DisablePages();
                    // Destroy comes last, after the highlight is released and the pages are
                    // hidden.
                    Destroy();
                    break;
            }
        }
    }
}
