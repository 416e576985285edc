/*
 * Creates the regular offer popup from a prefab folder chosen by the model's TemplateID, then
 * initializes and shows it. It then stamps the autoshow time and tracks a FORCE_SHOW action.
 */
namespace SelfOrderableEventChain.Entries
{
    using LoadableContent.RegularOffer;
    using LoadableContent.RegularOffer.UI;
    using Utils;

    internal class RegularOfferChainEntry : ChainEntry<RegularOfferChainResumer>
    {
        private readonly RegularOfferModel _model;

        public RegularOfferChainEntry(RegularOfferModel model) : base(ChainEntryId.offer_REGULAR)
        {
            _model = model;
        }
        public override void OnEnter()
        {
            // The folder differs per TemplateID, so each offer template supplies its own popup
            // prefab.
            UiManager.CreateUI(GameSession, UIPath.FromReplacedPath<RegularOfferPopup>("Assets/Events/RegularOffer/" + _model.TemplateID + "/Prefabs/UI/", ".prefab"),
                (RegularOfferPopup popup) =>
                {
                    popup.Initialize(_model);
                    popup.ShowWindow();
                    // Autoshow receives the current Unix time in seconds only after the popup has
                    // been shown.
                    _model.Autoshow = TimeMachine.NowUnixSeconds(true);
                    _model.TrackAction("FORCE_SHOW");
                });
        }

        public override bool IsInstant() => false;
    }
}
