/*
 * Opens the expedition's match-3 mechanic help popup, either for a level's mechanic or for a help
 * template. Board input is re-enabled when the popup closes.
 */
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using Match3;
using Welrafen.MCMU.GD;
using UI;
using UI.Match3HelpUI;
using Utils;

namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    public class ExpeditionsMatch3HelpUI : ExpeditionsMatch3HelpUIBase
    {
        public void Initialize(ExpeditionModel expeditionModel, string mechanicId)
        {
            Initialize(expeditionModel);

            SetData(mechanicId);
        }
        public static void Open(ExpeditionModel expeditionModel, int level, GameSession gameSession)
        {
            string id = MechanicDescriptionManager.Get(level);

            expeditionModel.UIHelper.GetMatch3HelpUI((ui) =>
            {
                ui.Initialize(expeditionModel, id);
                ui.ShowWindow();
            });
        }
        public static void Open(ExpeditionModel expeditionModel, Match3HelpTemplate helpTemplate, GameSession gameSession)
        {
            expeditionModel.UIHelper.GetMatch3HelpUI((ui) =>
            {
                ui.Initialize(expeditionModel, helpTemplate.MechanicId);
                ui.ShowWindow();
            });

            // This runs right after the request, outside the callback, so the template is recorded
            // as shown without waiting for the popup to open.
            gameSession.PlayerProgress.Match3HelpState.OnHelpShowed(helpTemplate);

        }
        public override void Close()
        {
            base.Close();

            // Board input is switched back on through a logic process once the popup has closed.
            M3Core.Instance.ProcessManager.StartLogicProcess(new EnableInput_LogicProcess());
        }
    }
}
