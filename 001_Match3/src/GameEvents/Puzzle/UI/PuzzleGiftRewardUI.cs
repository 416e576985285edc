/*
 * Gift reward window whose icon sprite is picked by id from a sprite atlas; it resumes the event
 * chain after closing.
 */
using System;
using System.Collections.Generic;
using UI.Widgets.PuzzleWidget;
using UnityEngine;
using UnityEngine.U2D;
using UI.Prize;
using UI;

namespace GameEvents.Puzzle.UI
{
    public class PuzzleGiftRewardUI : RewardUIBase
    {
        public UnityEngine.UI.Image Gift;
        public SpriteAtlas Atlas;

        public WindowUIBase Initialize(List<Reward> rewards, string iconId, Action onComplete)
        {
            // The sprite is set before base.Initialize; PuzzleModel passes gift_1 or gift_2 as the
            // id.
            Gift.sprite = Atlas.GetSprite(iconId);
            
            return base.Initialize(rewards, onComplete);
        }
        
        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
