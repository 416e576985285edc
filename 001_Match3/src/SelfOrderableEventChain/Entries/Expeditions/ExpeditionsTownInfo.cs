/*
 * Chain entry that, after base.OnEnter, asks the expedition model's UI helper for the start/stop
 * UI. It initializes that UI with the model and the mode string "start", then shows it.
 */
namespace SelfOrderableEventChain.Entries.Expeditions
{
    using LoadableContent.Expeditions;
    using LoadableContent.Expeditions.UI;
    using SelfOrderableEventChain.Resumers;
    using UI.ExpeditionPopups;

    internal class ExpeditionsTownInfo : ChainEntry<StandardChainResumer>
    {
        private readonly ExpeditionModel _model;

        private ExpeditionsTownTutorialUI _tutorialShadow;

        public ExpeditionsTownInfo(ExpeditionModel model) : base(ChainEntryId.info_EXPEDITIONS)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // GetStartStopUI hands over the UI through a callback, so initializing and showing
            // happen whenever that callback runs.
            _model.UIHelper.GetStartStopUI(ui =>
            {
                ui.Initialize(_model, "start");
                ui.ShowWindow();
            });
        }

        public override bool IsInstant() => false;
    }
}
