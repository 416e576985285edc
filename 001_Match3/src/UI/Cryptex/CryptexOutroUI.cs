/*
 * Outro window that resumes the event chain with the standard resumer after the base close.
 */
namespace UI.Cryptex
{
    public class CryptexOutroUI : WindowUIBase
    {
        public override void Close()
        {
            base.Close();

            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
