using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UI.Common.RewardModule;
using RewardsAnimatorModule = UI.Common.Rewards.RewardsAnimatorModule;
using UI.TownMainUI;
using UnityEngine;

namespace UI.Prize
{
    // A window that lays out the rewards, lets the player take them and flies them to the HUD.
    public class RewardUIBase : WindowUIBase
    {
        public RewardsElementsView ElementsView;
        public RewardsAnimatorModule RewardsAnimatorModule;
        public GameObject TakeButton;

        private Action _onComplete;

        public virtual WindowUIBase Initialize(List<Reward> rewards, Action onComplete)
        {
            base.Initialize();
            _onComplete = onComplete;

            ElementsView.Set(rewards.Select(r => RewardHelper.GetRewardDescription(r)).ToList());
            TakeButton.SetActive(false);

            RewardsAnimatorModule.Initialize(
                Getter,
                GameSession,
                rewards,
                ElementsView.Instances.Select((view, i) => (MonoBehaviour) view).ToList(),
                () => TakeButton.SetActive(true),
                Close);
            RewardsAnimatorModule.OnTweenIn();

            return this;
        }

        [UIAction]
        public void Take()
        {
            SetInteractable(false);
            TakeButton.SetActive(false);
            RewardsAnimatorModule.OnTweenOut();
        }

        protected virtual Transform Getter(RewardsAnimatorModule.RewardModel model)
        {
            HUDUIBase hud = UiManager.GetUI<HUDUIBase>();
            return hud != null ? hud.GetTargetTransformByItemType(model.RewardType, model.RewardId) : null;
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            Destroy();
            _onComplete?.Invoke();
        }
    }
}
