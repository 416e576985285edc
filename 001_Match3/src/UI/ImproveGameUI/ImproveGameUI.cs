using SelfOrderableEventChain.Resumers;

namespace UI.ImproveGameUI
{
    // Shown when the player says the game could be better: thanks them and lets the rate-app chain go on.
    public class ImproveGameUI : WindowUIBase
    {
        [UIAction]
        public void OnOkClick()
        {
            this.GameSession.FSM.State.PlayButtonSound();
            Close();
        }

        public override void Close()
        {
            base.Close();

            this.GameSession.EventChainManager.ResumeChain(new RateAppResumer());
        }
    }
}
