/*
 * Shows tournament rewards in a popup, either as the initial reward or as the result reward, each
 * backed by its own popup model. Both entry points store the model, then InitBase builds element
 * models from the rewards for that reward type. InitBase fills the list, wires the reward
 * animator, starts its tween-in, hides the take button and sets the chest. The animator's first
 * callback shows the take button. Taking the reward starts the fly-out, and the animator's final
 * callback closes the window and runs onComplete. OnClosed destroys the window and resumes the
 * chain with the tournament result resumer.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.Extensions;
using DG.Tweening;
using LoadableContent.TournamentsGD;
using UI.Common.Rewards;
using UI.TownMainUI;
using UnityEngine;
using UnityEngine.UI;
using Events.UIEvents;
using Utils.LocaleData;

namespace UI.Tournaments.RewardUI
{
    public class TournamentRewardUI : WindowUIBase, IAlwaysVisibleUI, IExitGameBlocker
    {
        public RewardsElementsView ElementsView;
        public RewardsAnimatorModule RewardsAnimatorModule;
        public GameObject TakeButton;
        public TournmanetRewardChestViewProxy Chest;

        public List<GameObject> gos_Bonuses;
        public List<GameObject> gos_Color;

        private LoadableContent.TournamentsGD.TOModel _model;
        private ToRewardPopupModelBase _popupModel;

        private Action _onComplete;

        /// <summary>
        /// References are cleared on disable, so a reused instance must be initialized again before
        /// its buttons or callbacks are used.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            _model = null;
            _popupModel = null;
            _onComplete = null;
        }

        public void InitializeAsInitialReward(LoadableContent.TournamentsGD.TOModel model, Action onComplete)
        {
            _model = model;
            _popupModel = new ToRewardPopupModelInit(GameSession, _model);

            InitBase(onComplete);
            
            UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_chest_open));
        }

        public void InitializeAsResultReward(LoadableContent.TournamentsGD.TOModel model, Action onComplete)
        {
            _model = model;
            _popupModel = new TORewardPopupModelResult(GameSession, _model);

            InitBase(onComplete);
            
            // Gift plays the single-appear sound, Standard plays no sound, and every other type
            // plays the chest-open sound.
            if (_popupModel.GetRewardType() == LoadableContent.TournamentsGD.TournamentRewardTypes.Gift)
            {
                UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_single_appear));
            }
            else if (_popupModel.GetRewardType() != LoadableContent.TournamentsGD.TournamentRewardTypes.Standard)
            {
                UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_chest_open));
            }
        }

        private void InitBase(Action onComplete)
        {
            _onComplete = onComplete;
            var type = _popupModel.GetRewardType();

            var rewards = _model.GetReward(type);
            // Each reward becomes a short description (icon, localized count, id and type), kept
            // in reward order.
            var entities = rewards.Select((reward, i) =>
            {
                var description = RewardHelper.GetRewardDescription(GameSession.GameData, reward, RewardHelper.RewardDescriptionType.SHORT);
                return new RewardElementModel
                {
                    Icon = description.Icon,
                    Text = description.Count.Localize(),
                    RewardId = description.Id,
                    RewardType = description.Type
                };
            }).ToList();
                
            // The order matters here: the list must be filled before InitializeAnimator reads
            // ElementsView.Instances.
            Initialize(entities);
            InitializeAnimator(rewards, ElementsView);
            OnTweenIn();
            SetTakeButtonState(false);
            SetChest(_popupModel.GetRewardType());

            var isBonuses = _model.TournamentType == TournamentTypes.Bonuses;
            gos_Bonuses.Do(a => a.SetActive(isBonuses));
            gos_Color.Do(a => a.SetActive(!isBonuses));
        }

        private void SetChest(TournamentRewardTypes type)
        {
            var id = TypeConverterForChest(type);
            Chest.Component.Set(id.ToString());
        }

        /// <summary>
        /// Gold, Silver, Bronze and Initial map to themselves, and every other type, Gift included,
        /// falls back to Standard. Chest sprite ids therefore come only from these five names.
        /// </summary>
        private TournamentRewardTypes TypeConverterForChest(TournamentRewardTypes type)
        {
            switch (type)
            {
                case TournamentRewardTypes.Gold:
                    return TournamentRewardTypes.Gold;
                case TournamentRewardTypes.Silver:
                    return TournamentRewardTypes.Silver;
                case TournamentRewardTypes.Bronze:
                    return TournamentRewardTypes.Bronze;
                case TournamentRewardTypes.Initial:
                    return TournamentRewardTypes.Initial;
                default:
                    return TournamentRewardTypes.Standard;
            }
        }

        public void SetTakeButtonState(bool state)
        {
            TakeButton.gameObject.SetActive(state);
        }

        public void InitializeAnimator(
            List<Reward> rewards,
            RewardsElementsView views)
        {
            // The first callback shows the take button. The second callback closes the window and
            // then invokes _onComplete.
            RewardsAnimatorModule.Initialize(
                Getter,
                GameSession,
                rewards,
                views.Instances.Select((view, i) => (MonoBehaviour)view).ToList(),
                () =>
                {
                    SetTakeButtonState(true);
                },
                () =>
                {
                    Close();
                    _onComplete?.Invoke();
                });
        }

        /// <summary>
        /// Each reward flies to the transform that the town main UI returns for its type and id.
        /// Overriding this method changes the destination.
        /// </summary>
        protected virtual Transform Getter(RewardsAnimatorModule.RewardModel model)
            => UiManager.GetUI<TownMainUI.TownMainUI>().GetTargetTransformByItemType(model.RewardType, model.RewardId);

        public WindowUIBase Initialize(List<RewardElementModel> data)
        {
            Initialize();
            ElementsView.Set(data);

            // Physical closing is turned off for this window.
            SetPhysicalClosable(false);
            
            return this;
        }

        public void OnTweenIn()
        {
            RewardsAnimatorModule.OnTweenIn();
        }

        [UI.UIAction]
        public void OnTakeClick()
        {   
            // Interaction is disabled and the take button is hidden, so the take action cannot run
            // twice. The popup model's OnOpenClicked runs alongside the fly-out animation.
            SetInteractable(false);
            RewardsAnimatorModule.OnTweenOut();
            RewardsAnimatorModule.MainAnimator.SetTrigger("TweenOut");
            _popupModel.OnOpenClicked();
            SetTakeButtonState(false);

            UIEventManager.OnEvent(new PlaySound(AudioClipName.reward_fly_start));
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            
            // The window is destroyed before the event chain resumes.
            Destroy();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.TournamentResultRewardResumer());
        }
    }

    public class TournmanetRewardChestView : MonoBehaviour
    {
        public ImageView Opened;
        public ImageView Closed;

        /// <summary>
        /// The id becomes the sprite suffix; for example, "Gold" gives "chest_opened_Gold" and
        /// "chest_closed_Gold". A null image is skipped.
        /// </summary>
        public void Set(string id)
        {
            if (Opened != null)
                Opened.SetImageFromAtlas("chest_opened_" + id);

            if (Closed != null)
                Closed.SetImageFromAtlas("chest_closed_" + id);
        }
    }

    public class TournmanetRewardChestViewProxy : ComponentProxy<TournmanetRewardChestView>
    {
    }
}
