/*
 * Shows converted puzzle points as a reward window: it keeps only the simple or premium visual,
 * plays a sound on show, flies every reward to the town puzzle widget and resumes the event chain
 * on close.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core;
using UI;
using UI.Common.Rewards;
using UI.Prize;
using UI.TownMainUI;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Math = System.Math;

namespace GameEvents.Puzzle.UI
{
    public class ConvertRewardUI : RewardUIBase
    {
        public TransformComponentProxy Simple;
        public TransformComponentProxy Premium;
        
        public WindowUIBase Initialize(List<Reward> rewards, Action onComplete, bool premium)
        {
            // CreateOrDestroy gets opposite flags, so the two proxies are never requested
            // together.
            Simple.CreateOrDestroy(!premium);
            Premium.CreateOrDestroy(premium);
            
            return base.Initialize(rewards, onComplete);
        }

        public override bool Show()
        {
            GameSession.SoundController.PlaySound("chinese_new_year/envelope_open");
            return base.Show();
        }

        protected override Transform Getter(RewardsAnimatorModule.RewardModel model)
        {
            // Every reward model gets the same target, the first PuzzleWidget's visual pivot on
            // TownMainUI, whatever its type or id.
            return UiManager.GetUI<TownMainUI>(false).GetWidgets<LoadableContent.Puzzle.UI.PuzzleWidget>()[0]
                .GetVisualPivot();
        }
        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
