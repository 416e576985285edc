/*
 * Welcome entry with the popup_WELCOME id. It gives the loading UI a play handler that resumes the
 * chain, shows it instantly, then runs it with the session's FastLoad flag.
 */
namespace SelfOrderableEventChain.Entries
{
    using SelfOrderableEventChain.Resumers;
    using UI.GameLoadingUI;

    internal class WelcomeSceneNormal : ChainEntryStandard
    {
        public WelcomeSceneNormal() : base(ChainEntryId.popup_WELCOME)
        {
        }

        public override void OnEnter()
        {
            var loadingUI = UiManager.GetOrCreateUi<GameLoadingUI>(this.GameSession);
            loadingUI.SetOnPlayClick(() =>
            {
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            });

            loadingUI.InstantShow();
            loadingUI.Run(this.GameSession.LoadingParameters.FastLoad);
        }

        public override bool IsInstant() => false;
    }
}
