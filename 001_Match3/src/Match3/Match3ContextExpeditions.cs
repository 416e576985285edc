using System;
using Weldavo.Core.Extensions;
using Events.UIEvents.Town;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI;
using UI.BoostersUI;
using UI.OutOfMovesUI;
using Welrafen.MCMU.GD;

namespace Match3
{
    /// <summary> Уровень экспедиции: её уровни, её жизни, её окна; после уровня — назад в экспедицию </summary>
    public class Match3ContextExpeditions : Match3ContextBase
    {
        public readonly ExpeditionModel Model;

        public Match3ContextExpeditions(GameSession session, Match3LevelStructure levelStructure, ExpeditionModel model)
            : base(session, levelStructure, Match3ContextType.Expeditions)
        {
            Model = model;
        }

        public override int LevelIndInProgress => Model.ExpeditionData.LevelsComplete;

        public override StateAdapter GetLivesState()
        {
            return new StateAdapter(GameSession, Model.ExpeditionData.LivesState);
        }

        public override void OpenSelectLevel(OpenSelectLevelEvent e)
        {
            var ui = UiManager.GetOrCreateUi<ExpeditionsSelectLevelUI>(GameSession);
            ui.Initialize(this, Model, e.boosterToSelect);
            ui.ShowWindow();
        }

        public override void OpenLevelGoalsPopup(Action<UiBase> onOpened)
        {
            var ui = UiManager.GetOrCreateUi<UI.LevelGoalsUI.ExpeditionsLevelGoalsUI>(GameSession);
            ui.Initialize(Model);
            ui.ShowWindow();
            onOpened.CallSafe(ui);
        }

        public override void OpenOutOfMovesUI(DefeatReason reason, int continuedTimes, int continuedByAdTimes)
        {
            var ui = UiManager.GetOrCreateUi<ExpeditionsOutOfMovesUI>(GameSession);
            ui.Initialize(Model, this, reason, continuedTimes);
            ui.ShowWindow();
        }

        public override void OpenVictoryUI()
        {
            var ui = UiManager.GetOrCreateUi<ExpeditionsVictoryUI>(GameSession);
            ui.Initialize(Model);
            ui.ShowWindow();
        }

        public override void OpenBuyBoosterPopup(StartBoosterTemplate template, Action closed)
        {
            var ui = UiManager.GetOrCreateUi<ExpeditionsBuyBoostersUI>(GameSession);
            ui.Initialize(Model, template, closed);
            ui.ShowWindow();
        }

        public override void OpenBuyBoosterPopup(TrickTemplate template, Action closed)
        {
            var ui = UiManager.GetOrCreateUi<ExpeditionsBuyBoostersUI>(GameSession);
            ui.Initialize(Model, template, closed);
            ui.ShowWindow();
        }

        public override LogicProcessBase GetStartLevelProcess()
        {
            return new StartExpeditionsGame_LogicProcess(GameSession);
        }

        public override void ExitMatch3()
        {
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, new ExpeditionsGameState(GameSession, Model), "ExpeditionsScene", false, true));
        }
    }
}
