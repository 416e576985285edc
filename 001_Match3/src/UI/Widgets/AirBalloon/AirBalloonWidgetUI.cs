/*
 * Drives the air-balloon widget from the player's AirBalloonState. Initialize hides the widget
 * when the state is inactive. Otherwise it picks the normal or premium view and shows either the
 * initial rewards or the play button and lives. Clicks go to state.OnBalloonClicked.
 * AnimateTakeReward shows the world screen, disables interaction and, on the next frame, flies
 * copies of the reward icons and ruby to their targets in the town UI. At the end it destroys the
 * copies, takes the reward, rebuilds the widget and fires a one-shot completion callback.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Weldavo.SoundManagerCore;
using DG.Tweening;
using AirBalloon;
using UI.TownMainUI;
using UI.WorldScreen;
using UniRx;
using UnityEngine;

namespace UI.Widgets.AirBalloon
{
    public class AirBalloonWidgetUI : WidgetPanel
    {
        [SerializeField]
        private float _flyDuration = 2f;
        /// <summary>
        /// Divided by travel distance to stagger the ruby copies. 0.35 over 350 units gives 0.001
        /// between copies.
        /// </summary>
        [SerializeField]
        private float _rubyTimeOffset = 0.35f;
        /// <summary>
        /// Same staggering for reward icons: icon i starts at i × (offset / distance).
        /// </summary>
        [SerializeField]
        private float _itemsTimeOffset = 0.35f;

        public TransformLerpBehaviour FlyToPlayButtonBehaviour;
        public TransformLerpBehaviour RubyFlyBehaviour;

        public AirBalloonWidgetViewProxy NormalView;
        public AirBalloonWidgetViewProxy PremiumView;

        /// <summary>
        /// One-shot: invoked once when a flight ends, then cleared.
        /// </summary>
        private Action _animateFlyBoosterToPlayButtonCallback;

        /// <summary>
        /// Prefers the normal view. Returns null when neither proxy has created its instance.
        /// </summary>
        public AirBalloonWidgetView GetCurrentView()
        {
            if (NormalView.IsInstanceExists())
            {
                return NormalView.Component;
            }

            if (PremiumView.IsInstanceExists())
            {
                return PremiumView.Component;
            }

            return null;
        }

        /// <summary>
        /// Toggles both GameObjects and creates or destroys the instances, so at most one view
        /// exists and GetCurrentView finds it.
        /// </summary>
        public void SetView(bool premium)
        {
            NormalView.gameObject.SetActive(!premium);
            PremiumView.gameObject.SetActive(premium);

            NormalView.CreateOrDestroy(!premium);
            PremiumView.CreateOrDestroy(premium);
        }

        public void Reinitialize()
        {
            Initialize();
        }

        public void Initialize()
        {
            AirBalloonState state = GameSession.PlayerProgress.AirBalloonState;
            bool active = state.IsActive();

            // An inactive state hides the whole widget, and the view setup below is skipped.
            gameObject.SetActive(active);

            if (!active)
            {
                return;
            }

            bool premiumState = state.IsPremium();

            SetView(premiumState);

            AirBalloonWidgetView view = GetCurrentView();

            bool rewardsState = state.CanTakeInitialReward();

            // The play button and lives show only when no initial reward can be taken. The rewards
            // panel shows otherwise.
            view.SetPlayButtonState(!rewardsState);
            view.SetLivesState(!rewardsState);

            if (!rewardsState)
            {
                // Premium picks the infinite-lives icon.
                view.SetLivesIcon(premiumState);
            }

            view.SetRewardsState(rewardsState);

            if (rewardsState)
            {
                List<Reward> selectedInitialRewards = state.GetSelectedInitialRewards();
                SetRewards(selectedInitialRewards);
            }

            // TrySet keeps any callback already set through SetClickCallback.
            view.TrySetClickCallback(StandardClick);
        }

        public void SetRewards(List<Reward> rewards)
        {
            List<AirBalloonRewardModel> rewardModels = rewards.Select((reward, i) =>
            {
                // Each reward becomes a model with its type, id and the icon from its short
                // description.
                RewardDescription description = RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT);
                return new AirBalloonRewardModel(reward.Type, reward.Id, description.Icon);
            }).ToList();

            AirBalloonWidgetView view = GetCurrentView();
            view.SetRewards(rewardModels);
        }

        public void StandardClick()
        {
            AirBalloonState state = GameSession.PlayerProgress.AirBalloonState;
            state.OnBalloonClicked();
        }

        public void AnimateShow(Action callback)
        {
            // No animation here: the callback runs at once.
            callback();
        }

        public void AnimateTakeReward()
        {
            // The flight runs on the world screen's own widget instance, with input disabled until
            // it ends.
            WorldScreenUI widgetScreenUI = WorldScreenUI.InitializeAndShow(GameSession);
            widgetScreenUI.SetInteractable(false);

            widgetScreenUI.AirBalloonWidget.AnimateFlyRewardsToPlayButton(() =>
            {
                // The reward is taken only after the flight ends. Reinitialize then switches the
                // widget to its play-button state.
                GameSession.PlayerProgress.AirBalloonState.TakeInitialReward();
                widgetScreenUI.AirBalloonWidget.Reinitialize();
                widgetScreenUI.SetInteractable(true);
            });
        }

        private void AnimateFlyRewardsToPlayButton(Action callback)
        {
            TownMainUI.TownMainUI mainUI = UiManager.GetUI<TownMainUI.TownMainUI>();

            // Positions and copies are set up one frame later through UniRx.
            Observable.NextFrame().Subscribe(unit =>
            {
                RectTransform root = mainUI.Overlay;

                AirBalloonWidgetView view = GetCurrentView();

                // One sequence for both groups. Inserted tweens overlap at their own start times,
                // and the appended callback runs after the last one ends.
                Sequence itemsSequence = DOTween.Sequence();

                List<TransformLerpBehaviourModel> itemsModels = GetItemModels(view, root, mainUI);
                List<TransformLerpBehaviourModel> rubyModels = RubyFly(view, root, mainUI);
                FullSequence(itemsModels, itemsSequence, FlyToPlayButtonBehaviour);

                if (rubyModels != null)
                {
                    FullSequence(rubyModels, itemsSequence, RubyFlyBehaviour);
                }

                // Raised for the whole flight and lowered only in the final callback, so the two
                // calls must stay paired.
                EventSystemController.IncreaseBlockerCount();

                itemsSequence.AppendCallback(() =>
                {
                    EventSystemController.DecreaseBlockerCount();

                    if (itemsModels != null)
                    {
                        // Removes the flying copies. The originals were already hidden when the
                        // copies were made.
                        Destroy(itemsModels);
                    }

                    if (rubyModels != null)
                    {
                        Destroy(rubyModels);
                    }

                    callback?.Invoke();
                    // The caller's callback runs first, then the one-shot completion callback set
                    // from outside.
                    AnimateFlyBoosterToPlayButtonComplete();
                });
            });
        }

        /// <summary>
        /// For each model, a fresh player is created and a 0→1 tween of LerpSettings.Time length is
        /// inserted at Timing.Start. Each tween value is fed to player.Play to move the target.
        /// </summary>
        private void FullSequence(List<TransformLerpBehaviourModel> itemsModels, Sequence itemsSequence, TransformLerpBehaviour behaviour)
        {
            for (int i = 0; i < itemsModels.Count; i++)
            {
                TransformLerpBehaviourModel model = itemsModels[i];
                TransformLerpSettingsPlayer player = behaviour.CreatePlayer();
                itemsSequence.Insert(model.Timing.Start, DOTween.To(value =>
                {
                    player.Play(model.Target, model.From, model.To, value);
                }, 0f, 1f, behaviour.LerpSettings.Time));
            }
        }

        private static void Destroy(List<TransformLerpBehaviourModel> itemsModels)
        {
            foreach (TransformLerpBehaviourModel model in itemsModels)
            {
                // Destroys each copy's whole GameObject.
                model.Target.gameObject.SafeDestroy();
            }
        }

        private List<TransformLerpBehaviourModel> GetItemModels(AirBalloonWidgetView view, RectTransform root, TownMainUI.TownMainUI mainUI)
        {
            List<TransformLerpBehaviourModel> models = new List<TransformLerpBehaviourModel>();

            // Returns copies parented under root. The originals are hidden by the view.
            List<AirBalloonRewardView> visibleIcons = view.GetIconsForFly(root);

            for (int i = 0; i < visibleIcons.Count; i++)
            {
                AirBalloonRewardView imageView = visibleIcons[i];
                // Each icon flies to the town UI element that matches its item type and id.
                Transform target = mainUI.GetTargetTransformByItemType(imageView.Model.Type, imageView.Model.Id);

                Vector3 from = imageView.transform.position;
                Vector3 to = target.position;

                float distance = Vector3.Distance(from, to);
                float itemOffset = _itemsTimeOffset / distance;

                // At distance 350 the gap is 0.001, so icon 2 gets timing (0.002, 1.002).
                TransformLerpTiming timing = new TransformLerpTiming(i * itemOffset, 1f + i * itemOffset);

                TransformLerpBehaviourModel transformLerpBehaviourModel = new TransformLerpBehaviourModel(imageView, from, to, timing);
                models.Add(transformLerpBehaviourModel);
            }

            return models;
        }

        private List<TransformLerpBehaviourModel> RubyFly(AirBalloonWidgetView view, RectTransform root, TownMainUI.TownMainUI mainUI)
        {
            if (view.RubyRewardView == null)
            {
                return null;
            }

            List<TransformLerpBehaviourModel> models = new List<TransformLerpBehaviourModel>();
            // Five copies are made, each starting at zero scale so they appear only as the
            // animation scales them.
            const int copiesCount = 5;
            List<AirBalloonRewardView> copies = view.CopyRuby(root, copiesCount);

            for (int i = 0; i < copies.Count; i++)
            {
                Component imageView = copies[i];

                // All copies share the ruby widget pivot. Since they start at one spot, their
                // per-copy gap is the same.
                Transform target = mainUI.RubyWidget.GetVisualPivot();

                Vector3 from = imageView.transform.position;
                Vector3 to = target.position;

                float distance = Vector3.Distance(from, to);
                float offset = _rubyTimeOffset / distance;

                TransformLerpBehaviourModel transformLerpBehaviourModel = new TransformLerpBehaviourModel(imageView, from, to, new TransformLerpTiming(i * offset, 1f + i * offset));
                models.Add(transformLerpBehaviourModel);
            }

            return models;
        }

        /// <summary>
        /// Overwrites any previous callback. It is cleared after it fires at the end of the next
        /// flight.
        /// </summary>
        public void SetAnimateFlyBoosterToPlayButtonComplete(Action action)
        {
            this._animateFlyBoosterToPlayButtonCallback = action;
        }

        private void AnimateFlyBoosterToPlayButtonComplete()
        {
            this._animateFlyBoosterToPlayButtonCallback?.Invoke();
            this._animateFlyBoosterToPlayButtonCallback = null;
        }
    }
}
