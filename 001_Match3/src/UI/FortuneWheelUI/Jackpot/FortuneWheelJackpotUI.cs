/*
 * Shows jackpot rewards as tiles and flies them to the town screen. Initialize fills the tiles,
 * blocks closing and buttons, and plays the jackpot sound. OnMainAnimationComplete enables the
 * buttons. The take click locks the buttons again, shows the town UI, hides the dark veil, and
 * after 0.15 s triggers the "PlayTake" animation. OnAnimationBegin builds one flight per tile
 * toward the town target matching its reward. OnAnimationComplete closes the window, then either
 * opens the wheel ad window or resumes the event chain. Closing destroys the window.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core.Helpers;
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Common.RewardModule;
using UI.TownMainUI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UI.FortuneWheelUI.Jackpot
{
    public class FortuneWheelJackpotUI : WindowUIBase, IExitGameBlocker
    {
        public FortuneWheelJackpotElementsView ElementsView;
        public TransformLerpBehaviour LerpBehaviour;
        public Animator Animator;
        public CanvasGroup InteractableCanvasGroup;

        private List<FortuneWheelJackpotElementModel> _data;

        /// <summary>
        /// Turns the window's own interactability and, when it is assigned, the extra canvas group
        /// on or off together.
        /// </summary>
        private void SetInteractableButtons(bool state)
        {
            SetInteractable(state);
            if (InteractableCanvasGroup != null)
                InteractableCanvasGroup.interactable = state;
        }

        public WindowUIBase Initialize(List<FortuneWheelJackpotElementModel> data)
        {
            Initialize();
            _data = data;
            ElementsView.Set(data);
            SetPhysicalClosable(false);
            SetInteractableButtons(false);
            UIEventManager.OnEvent(new PlaySound(AudioClipName.fortune_wheel_jackpot,1f));
            return this;
        }

        [UIAction]
        public void OnTakeClick()
        {
            SetInteractableButtons(false);
            UiManager.GetUI<TownMainUI.TownMainUI>().SetVisibility(true);
            DarkHide();
            Observable.Timer(TimeSpan.FromSeconds(0.15f)).Subscribe(l =>
            {
                Animator.SetTrigger("PlayTake");
            });
        }

        public void OnMainAnimationComplete()
        {
            SetInteractableButtons(true);
        }

        public void OnAnimationBegin()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_fly_start,1f));
            var models = new List<TransformLerpBehaviourModel>();
            var ui = UiManager.GetUI<TownMainUI.TownMainUI>();
            // Pairs _data[i] with ElementsView.Instances[i]. This relies on ElementsView.Set
            // having created one view per model, in the same order. Each target keeps the tile's
            // own z, so the flight stays in the tile's plane.
            for (var i = 0; i < _data.Count; i++)
            {
                var data = _data[i];
                var view = ElementsView.Instances[i];
                models.Add(new TransformLerpBehaviourModel(view.transform,
                    view.transform.position,
                    ui.GetTargetTransformByItemType(data.RewardType, data.RewardId).position.WithZ(view.transform.position.z)
                    ));
            }
            LerpBehaviour.Initialize(models);
        }

        public void OnAnimationComplete()
        {
            Close();

            // When the daily-bonus ad can be shown, the ad window opens and the wheel state
            // becomes Advertisement. Otherwise the event chain is resumed and the wheel becomes
            // Inactive.
            if(this.GameSession.AdsManager.CanShow(Managers.Ads.AdsManager.Placement.DailyBonus))
            {
                var wheelAd = UiManager.GetOrCreateUi<FortuneWheelAdUI>(this.GameSession);
                wheelAd.Initialize();
                wheelAd.ShowWindow();

                UIEventManager.OnEvent(new FortuneWheelStateChange(Widgets.FortuneWheel.FortuneWheelStateEnum.Advertisement));
            }else
            {
                this.GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());

                UIEventManager.OnEvent(new FortuneWheelStateChange(Widgets.FortuneWheel.FortuneWheelStateEnum.Inactive));
            }
        }

        /// <summary>
        /// Destroying on close means each jackpot display gets a new window instance.
        /// </summary>
        protected override void OnClosed()
        {
            base.OnClosed();
            Destroy();
        }
    }
}
