/*
 * Drives one story map page. It plays scale-and-fade show and hide tweens, numbers and styles a
 * row of level buttons relative to the player's current level, and toggles map items and gifts by
 * comparing configured levels with the current level. Config and StoryConfig are not serialized,
 * so they must be assigned before calling SetItems, SetGifts, GetGift or AnimateButton. Items and
 * Gifts are matched by index to Config.Items and Config.Rewards. GiftsTooltipsButtons is matched
 * by index to Gifts.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.Extensions;
using DG.Tweening;
using Sirenix.OdinInspector;
using UI.Common.Buttons.LevelButton;
using UI.Modules.RewardsTooltips;
using UI.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Stories.Map
{
    public class StoryMapView : MonoBehaviour
    {
        public List<LevelButtonComponentProxy> LevelButtons = new List<LevelButtonComponentProxy>();
        public List<MapElementBinding> Items = new List<MapElementBinding>();
        public List<MapElementBinding> Gifts = new List<MapElementBinding>();
        public List<GameObject> GiftsTooltipsButtons = new List<GameObject>();
        public List<RewardTooltipProxy> GiftsTooltips = new List<RewardTooltipProxy>();
        public CanvasGroup CanvasGroup;

        [NonSerialized]
        public StoryConfig StoryConfig;
        [NonSerialized]
        public StoryConfig.Map Config;

        /// <summary>
        /// Hashes the Animator float parameter name once, for reuse by every gift.
        /// </summary>
        private static readonly int Offset = Animator.StringToHash("Offset");

        [Button]
        private void Validate()
        {
            // This is an Odin inspector button. It fills LevelButtons from the children, including
            // inactive ones, and their hierarchy order decides which button gets which level
            // offset in SetFromLevel.
            this.GetComponentsInChildren(true, this.LevelButtons);
        }

        public Sequence AnimateShow()
        {
            return this.AnimateShow(0.25f, Ease.OutBack);
        }

        public Sequence AnimateHide()
        {
            return this.AnimateHide(0.25f, Ease.InBack);
        }

        public void Hide()
        {
            this.transform.localScale = Vector3.zero;
        }

        public Sequence AnimateShow(float duration, Ease ease)
        {
            var transform = this.transform;
            // Starting values are forced first, so the show always runs from 0.75 scale and fully
            // transparent whatever state the view was in. Both tweens are inserted at time 0, so
            // they play together.
            transform.localScale = Vector3.one * .75f;
            this.CanvasGroup.alpha = 0f;

            return DOTween.Sequence()
                .Insert(0f, transform.DOScale(1f, duration).SetEase(ease))
                .Insert(0f, this.CanvasGroup.DOFade(1f, duration));
        }

        public Sequence AnimateHide(float duration, Ease ease)
        {
            var transform = this.transform;
            // This mirrors AnimateShow: the hide always starts from full scale and opacity.
            transform.localScale = Vector3.one;
            this.CanvasGroup.alpha = 1f;

            return DOTween.Sequence()
                .Insert(0f, transform.DOScale(.75f, duration).SetEase(ease))
                .Insert(0f, this.CanvasGroup.DOFade(0f, duration));
        }

        public void SetFromLevel(int fromLevel, int current, Action onClick)
        {
            for (int i = 0; i < this.LevelButtons.Count; i++)
            {
                LevelButtonComponentProxy levelButton = this.LevelButtons[i];
                // For example, with fromLevel 21 the button at index 3 displays level 24.
                int levelNumber = fromLevel + i;
                levelButton.SetText(levelNumber.ToString());
                LevelButtonState state = levelButton.IndexToState(current, levelNumber);
                levelButton.Component.SetState(state);
                levelButton.SetInteractable(state == LevelButtonState.Active);
                levelButton.Component.SetAnimatorState(state == LevelButtonState.Active);

                // Only the active button gets a new click handler; the handlers on other buttons
                // are left unchanged.
                if (state == LevelButtonState.Active)
                {
                    Button.ButtonClickedEvent onClickEvent = new Button.ButtonClickedEvent();
                    onClickEvent.AddListener(() => { onClick?.Invoke(); });
                    levelButton.Component.SetOnClick(onClickEvent);
                }
            }
        }

        public void SetItems(int currentLevel)
        {
            for (int i = 0; i < this.Config.Items.Count; i++)
            {
                // An item is shown once its level is passed. With currentLevel 5, an item at level
                // 4 is shown and one at level 5 is hidden. The loop runs over Config.Items, so
                // Items needs at least as many entries.
                bool active = this.Config.Items[i].Level < currentLevel;
                Items[i].GetRoot().gameObject.SetActive(active);
            }
        }

        public void SetGifts(int currentLevel)
        {
            int quantity = 0;

            for (int i = 0, count = this.Gifts.Count; i < count; i++)
            {
                // A gift stays visible until its level is passed, since level >= currentLevel,
                // which is the reverse of the test for items.
                bool active = this.Config.Rewards[i].Level >= currentLevel;
                this.GiftsTooltipsButtons[i].gameObject.SetActive(active);
                var gift = this.Gifts[i];
                gift.gameObject.SetActive(active);

                if (active)
                {
                    quantity++;
                }

                if (gift.Animator != null)
                {
                    // The offset is the running count of visible gifts divided by the total, plus
                    // 0.1. With 4 gifts, the second visible one gets 2/4 + 0.1 = 0.6. Hidden gifts
                    // get the count reached so far.
                    gift.Animator.SetFloat(Offset, (float)quantity / count + .1f);
                }
            }
        }

        public MapElementBinding GetGift(int level)
        {
            // A reward must be configured at exactly this level. Otherwise FindIndex returns -1,
            // which the Gifts indexer rejects.
            int index = this.Config.Rewards.FindIndex(reward => reward.Level == level);
            return Gifts[index];
        }

        public void SetRewardsTooltips(List<StoryConfig.Map.MapReward> rewards)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                // The tooltips are matched by index to rewards, so GiftsTooltips needs at least
                // rewards.Count entries.
                GiftsTooltips[i].Initialize(rewards[i].Rewards, null);
            }
        }

        private LevelButtonComponentProxy GetButton(int level)
        {
            // The list index is the level minus the value GetFirstMapLevel returns for level - 1.
            // For example, a return of 21 for level 24 gives index 3.
            return this.LevelButtons[level - StoryConfig.GetFirstMapLevel(level - 1)];
        }

        public void AnimateButton(int level, Action callback)
        {
            // This marks the previous button Passed and this one Active. The callback runs
            // straight away, without waiting for any animation.
            var previousButton = this.GetButton(level - 1);
            var button = this.GetButton(level);
            
            if (previousButton != null)
            {
                previousButton.Component.SetState(LevelButtonState.Passed);
            }

            if (button != null)
            {
                button.Component.SetState(LevelButtonState.Active);
            }
            
            callback?.Invoke();
        }
    }
}
