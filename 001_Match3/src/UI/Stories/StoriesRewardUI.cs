/*
 * A reward window whose Close also resumes the game's event chain with the standard resumer.
 */
using UI.Prize;

namespace UI.Stories
{
    public class StoriesRewardUI : RewardUIBase
    {
        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
