/*
 * Shows the FreeBoostersUI for the booster type given at construction. It resumes the event chain
 * with a StandardChainResumer when that UI invokes its callback.
 */
namespace SelfOrderableEventChain.Entries
{
    using Welrafen.MCMU.GD;
    using SelfOrderableEventChain.Resumers;
    using UI.BoostersUI;

    internal class FreeBoosters : ChainEntryStandard
    {
        private readonly StartBoosterType _freeBoostersToShow;

        public FreeBoosters(StartBoosterType freeBoostersToShow) : base(ChainEntryId.popup_FREE_BOOSTERS)
        {
            _freeBoostersToShow = freeBoostersToShow;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // base.OnEnter runs first. The UI then gets the booster type and the resume callback
            // before ShowWindow is called.
            UiManager.GetOrCreateUi<FreeBoostersUI>(this.GameSession).Initialize(_freeBoostersToShow, () =>
            {
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            }).ShowWindow();
        }

        public override bool IsInstant() => false;
    }
}
