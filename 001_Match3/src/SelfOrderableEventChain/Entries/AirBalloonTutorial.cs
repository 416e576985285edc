using AirBalloon;
using Events.UIEvents.Town;
using UI;
using UI.AirBalloonTutorialUI;
using UI.Widgets.AirBalloon;
using UI.WorldScreen;
using UnityEngine;

namespace SelfOrderableEventChain.Entries
{
    internal class AirBalloonTutorial : ChainEntry<Resumers.AirBalloonTutorialResumer>
    {
        public AirBalloonTutorial() : base(ChainEntryId.popup_AIRBALLOON_TUTORIAL)
        {
        }

        public override bool IsInstant()
        {
            return false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            StartTutorial(GameSession);
        }

        public static void StartTutorial(GameSession gameSession)
        {
            Events.UIEvents.UIEventManager.AddListener(
                new Events.UIEvents.UIEventManager.SingleEventListener(
                    typeof(Events.UIEvents.SelectLevelPlayButtonClicked),
                    eve =>
                    {
                        gameSession.PlayerProgress.AirBalloonState.SetTutorialState(
                            AirBalloonState.TutorialState.Game);
                    })
            );

            Events.UIEvents.UIEventManager.OnEvent(
                new SetTownInputEvent(
                    new TutorialTownStateInput()));

            var worldScreenUI = WorldScreenUI.InitializeAndShow(gameSession);
            var airBalloonLevelTutorialUi = UiManager.GetOrCreateUi<AirBalloonTutorialUI>(gameSession);
            airBalloonLevelTutorialUi.Initialize();
            airBalloonLevelTutorialUi.HidePages();
            airBalloonLevelTutorialUi.Hide();

            var widget = worldScreenUI.AirBalloonWidget;
            widget.Initialize();
            airBalloonLevelTutorialUi.InstantShow();

            if (gameSession.PlayerProgress.AirBalloonState.CanTakeInitialReward())
            {
                FirstStep(gameSession, airBalloonLevelTutorialUi, widget);
            }
            else
            {
                SecondStep(gameSession, airBalloonLevelTutorialUi, widget);
            }
        }

        private static void FirstStep(GameSession gameSession, AirBalloonTutorialUI tutorialUi,
            AirBalloonWidgetUI widget)
        {
            OpenDialogueEvent dialogueEvent = new OpenDialogueEvent(
                gameSession.GameData.GetDialogue("popup.airballoon.phrase.dialogue"),
                () => { widget.AnimateShow(StepTwo); });
            Events.UIEvents.UIEventManager.OnEvent(dialogueEvent);

            void StepTwo()
            {
                tutorialUi.Highlighter.Highlight(widget.gameObject);
                tutorialUi.Show();
                tutorialUi.SetPage1();

                tutorialUi.SetOnClick(() =>
                {
                    widget.GetCurrentView().ClearClickCallback();
                    tutorialUi.HidePages();
                    tutorialUi.HighlightOperator.HighlighterComponent.Hide();
                    widget.StandardClick();
                    widget.SetAnimateFlyBoosterToPlayButtonComplete(StepFinal);
                });
            }

            void StepFinal()
            {
                SecondStep(gameSession, tutorialUi, widget);
            }
        }

        private static void SecondStep(GameSession gameSession, AirBalloonTutorialUI tutorialUi,
            AirBalloonWidgetUI widget)
        {
            tutorialUi.Highlighter.Highlight(widget.gameObject);
            tutorialUi.Initialize().Show();
            tutorialUi.SetPage2();

            tutorialUi.SetOnClick(() =>
            {
                widget.StandardClick();
                tutorialUi.Destroy();
                var selectLevelUI = UiManager.GetUI<UI.ExitLevelUI.SelectLevelUI.SelectLevelUI>();
                selectLevelUI.SetPhysicalClosable(false);

                AirBalloonLevelTutorialUI airBalloonLevelTutorialUi =
                    UiManager.GetOrCreateUi<AirBalloonLevelTutorialUI>(gameSession);

                airBalloonLevelTutorialUi.Initialize().ShowWindow();
                airBalloonLevelTutorialUi.Highlighter.Highlight(selectLevelUI.PlayButton.gameObject);
            });
        }
    }
}
