/*
 * Reward window for a select-level chest that resumes the event chain with the standard resumer
 * after closing.
 */
using UI.Prize;

namespace UI.ExitLevelUI.SelectLevelUI
{
    public class SelectLevelChestRewardUI : RewardUIBase
    {
        public override void Close()
        {
            base.Close();

            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
