/*
 * Outro popup that resumes the paused event chain after closing.
 */
using UI.Core.Popup;
using Resumers = SelfOrderableEventChain.Resumers;

namespace LoadableContent.Cryptex.UI
{
    public class CryptexOutroPopup : Popup
    {
        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new Resumers.StandardChainResumer());
        }
    }
}
