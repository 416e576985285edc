/*
 * Non-instant entry that shows the final air balloon dialogue. The callback passed with the
 * dialogue marks the tutorial complete, then resumes the chain with an AirBalloonTutorialResumer,
 * which this entry's own CanResume accepts.
 */
using UI;
using UnityEngine;

namespace SelfOrderableEventChain.Entries
{
    internal class AirBalloonTutorialFinal : ChainEntry<Resumers.AirBalloonTutorialResumer>
    {
        public AirBalloonTutorialFinal() : base(ChainEntryId.popup_AIRBALLOON_TUTORIAL_FINAL)
        {
        }

        public override bool IsInstant()
        {
            return false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            var dialogue = new Events.UIEvents.Town.OpenDialogueEvent(
                GameSession.GameData.GetDialogue("popup.airballoon.phrase.dialogue_final"),
                () =>
                {
                    GameSession.PlayerProgress.AirBalloonState.CompleteTutorial();
                    GameSession.EventChainManager.ResumeChain(new Resumers.AirBalloonTutorialResumer());
                });
            Events.UIEvents.UIEventManager.OnEvent(dialogue);
        }
    }
}
