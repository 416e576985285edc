/*
 * Handles one variant of the balloon widget. It toggles the play button, lives and rewards groups,
 * keeps a single click callback and fills reward slots from models. It also makes copies of reward
 * icons or the ruby under a given root so the widget can animate them flying away while the
 * originals stay hidden.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using UI.TownMainUI;
using UI.WorldScreen;
using UnityEngine;

namespace UI.Widgets.AirBalloon
{
    public class AirBalloonWidgetView : MonoBehaviour
    {
        public List<GameObject> PlayButton;

        private Action _clickCallback;

        public List<AirBalloonRewardView> RewardViews;
        public AirBalloonRewardView RubyRewardView;

        public ImageView LivesIcon;
        public GameObject Rewards;
        public GameObject Lives;

        /// <summary>
        /// Remembered so SetRewardsState can re-show the filled slots later.
        /// </summary>
        private int _rewardsCount;

        void OnEnable()
        {
            // The ruby original is hidden whenever the view is enabled. Only its copies are ever
            // shown.
            if (RubyRewardView != null)
            {
                RubyRewardView.gameObject.SetActive(false);
            }
        }

        public void SetPlayButtonState(bool state)
        {
            foreach (GameObject o in PlayButton)
            {
                o.SetActive(state);
            }
        }

        public void SetClickCallback(Action callback)
        {
            this._clickCallback = callback;
        }

        public void TrySetClickCallback(Action callback)
        {
            // Keeps an existing callback. Call ClearClickCallback first to replace it.
            if (this._clickCallback != null)
            {
                return;
            }

            this._clickCallback = callback;
        }

        public void ClearClickCallback()
        {
            this._clickCallback = null;
        }

        [UIAction]
        public void OnClick()
        {
            this._clickCallback?.Invoke();
        }

        public void SetRewards(List<AirBalloonRewardModel> rewards)
        {
            // All slots are hidden first so slots past the new count stay hidden. The rewards list
            // must not be longer than RewardViews.
            foreach (AirBalloonRewardView view in this.RewardViews)
            {
                view.gameObject.SetActive(false);
            }

            this._rewardsCount = rewards.Count;

            for (int i = 0; i < rewards.Count; i++)
            {
                AirBalloonRewardModel rewardModel = rewards[i];
                AirBalloonRewardView rewardView = this.RewardViews[i];
                rewardView.gameObject.SetActive(true);
                rewardView.Initialize(rewardModel);
            }
        }

        public void SetRewardsState(bool state)
        {
            this.Rewards.SetActive(state);

            // Re-activates the first _rewardsCount slots, bounded by the number of slots.
            for (int i = 0; i < this._rewardsCount && i < this.RewardViews.Count; i++)
            {
                this.RewardViews[i].gameObject.SetActive(true);
            }
        }

        public List<AirBalloonRewardView> GetIconsForFly(Transform root)
        {
            // Only slots that are active themselves are copied, so empty slots do not fly.
            List<AirBalloonRewardView> visible = this.RewardViews.Where(view => view.gameObject.activeSelf).ToList();

            foreach (AirBalloonRewardView view in visible)
            {
                view.gameObject.SetActive(true);
            }

            // Copies are parented under root, outside this view.
            var copies = Instantiate(root, visible);
            foreach (AirBalloonRewardView view in visible)
            {
                // Originals are hidden so that only the flying copies are seen.
                view.gameObject.SetActive(false);
            }

            // Reverse order leaves copies[0] as the last sibling. With three copies the order ends
            // c2, c1, c0, so c0 draws on top.
            for (int i = copies.Count - 1; i >= 0; i--)
            {
                copies[i].transform.SetAsLastSibling();
            }

            return copies;
        }

        private static List<AirBalloonRewardView> Instantiate(Transform root, List<AirBalloonRewardView> visible)
        {
            List<AirBalloonRewardView> copies = new List<AirBalloonRewardView>();

            foreach (AirBalloonRewardView view in visible)
            {
                AirBalloonRewardView copy = Copy(view, root);
                // Local Z is reset so the copy sits in the root's plane.
                copy.transform.ResetLocalZ();
                copies.Add(copy);
            }

            return copies;
        }

        public List<AirBalloonRewardView> CopyRuby(Transform root, int count)
        {
            List<AirBalloonRewardView> copies = new List<AirBalloonRewardView>();

            for (int i = 0; i < count; i++)
            {
                AirBalloonRewardView copy = Copy(RubyRewardView, root);
                // Zero scale keeps each ruby copy invisible until its animation grows it.
                copy.transform.localScale = Vector3.zero;
                copies.Add(copy);
            }

            return copies;
        }

        private static AirBalloonRewardView Copy(AirBalloonRewardView imageView, Transform root)
        {
            // The copy is activated and shares the source's Model, so fly targets can be looked up
            // by type and id.
            GameObject go = InstantiateProxy.Inst(imageView.gameObject, root);
            AirBalloonRewardView copy = go.GetComponent<AirBalloonRewardView>();
            copy.gameObject.SetActive(true);
            copy.Model = imageView.Model;
            return copy;
        }

        public void SetLivesState(bool state)
        {
            this.Lives.SetActive(state);
        }

        public void SetLivesIcon(bool infinite)
        {
            // The atlas key switches between the infinite and normal lives sprite.
            string key = infinite ? "infinity_lives" : "lives";
            this.LivesIcon.SetImageFromAtlas(key);
        }
    }
}
