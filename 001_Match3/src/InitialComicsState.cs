/*
 * Plays the opening comics, then records completion, saves progress and moves to the town in
 * tutorial mode. Loading goes through a level loader into the town prewarm state. That state is
 * handed a queued dialogue event, which itself chains the first town tutorial.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Comics;
using Events.UIEvents;
using Events.UIEvents.Town;
using Town;
using UI.ComicsPlayerUI;

public class InitialComicsState : GameStateBase
{
    public InitialComicsState(GameSession gs)
        : base(gs)
    {
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        BaseOnUiEvent(e);
    }

    public override void OnEnter()
    {
        var ui = UiManager.GetOrCreateUi<ComicsPlayerUI>(GameSession);
        ui.Show();
        ui.Initialize(() =>
        {
            // The flag is saved before the state changes, so a restart does not replay the comics.
            GameSession.PlayerProgress.ComicsState.InitialComicsCompleted = true;
            GameSession.PlayerProgress.SavePlayerProgress();
            UiManager.Destroy<ComicsPlayerUI>();
            LoadNext();
        });
        ui.Play();
    }

    void LoadNext()
    {
        var tutorialState = new TutorialTownStateInput();
        var townStateData =
            new TownStateData(0, new CurrentLevelIndex(GameSession), tutorialState);
        // The first dialogue of set 0 opens first, and the tutorial event is queued to follow it.
        var townPrewarmState = new TownPrewarmState(GameSession, townStateData, new List<UIEventBase>
        {
            new OpenDialogueEvent(GameSession.GameData.GetDialogues(0).First(), new List<UIEventBase>
            {
                new OpenTownTutorial1Event()
            }),
        });
        GameSession.FSM.SetState(new LevelLoaderState(GameSession, townPrewarmState));
    }

    public override void OnUpdate()
    {
    }

    public override void OnExit()
    {
        UiManager.Destroy<ComicsUI>();
    }
}
