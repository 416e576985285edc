/*
 * Chest reward window that resumes the event chain with a StandardChainResumer after its base
 * close.
 */
using UI.Prize;

namespace GameEvents.Puzzle.UI
{
    public class PuzzleChestRewardUI : RewardUIBase
    {
        #region Imitation methods
        
        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
        
        #endregion
    }
}
