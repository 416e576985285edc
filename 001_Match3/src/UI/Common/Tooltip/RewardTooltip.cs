using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.ComponentProxy.Common.Text;
using DG.Tweening;
using UI.Common.RewardModule;
using UnityEngine;

namespace UI.Common.Tooltip
{
    // A bubble that lists the rewards behind a chest or a slot; shows with a pop, hides by itself after a while.
    public class RewardTooltip : MonoBehaviour
    {
        private const float TWEEN_DURATION = 0.2f;
        private const float AUTO_HIDE_DELAY = 3f;

        public RectTransform Container;
        public RewardsElementsView ElementsView;
        public LocalizedTextModule Title;
        // Keeps the bubble this far inside its parent's edges.
        public float Margin;

        public UiBase.UIBaseState State { get; private set; } = UiBase.UIBaseState.Hidden;
        public object TargetElement;
        public Action<RewardTooltip> ShowCallback;
        public Action<RewardTooltip> HideCallback;

        private Sequence _sequence;

        public RewardTooltip Initialize(List<Reward> items, string titleKey = null, Action onReady = null)
        {
            if (Title != null && !string.IsNullOrEmpty(titleKey))
            {
                Title.UpdateKey(titleKey);
            }

            Initialize(items.Select(r => RewardHelper.GetRewardDescription(r)).ToList());
            onReady?.Invoke();
            return this;
        }

        public RewardTooltip Initialize(List<RewardDescription> descriptions)
        {
            ElementsView.Set(descriptions);
            return this;
        }

        public void Show(bool autoHide = true)
        {
            _sequence?.Kill();
            gameObject.SetActive(true);
            KeepInsideParent();
            State = UiBase.UIBaseState.TweenIn;
            Container.localScale = Vector3.zero;
            _sequence = DOTween.Sequence()
                .Append(Container.DOScale(Vector3.one, TWEEN_DURATION))
                .AppendCallback(() =>
                {
                    State = UiBase.UIBaseState.Visible;
                    Action<RewardTooltip> callback = ShowCallback;
                    ShowCallback = null;
                    callback?.Invoke(this);
                });
            if (autoHide)
            {
                _sequence.AppendInterval(AUTO_HIDE_DELAY).AppendCallback(() => Hide(false));
            }
        }

        public void Hide(bool instant)
        {
            if (State == UiBase.UIBaseState.Hidden || State == UiBase.UIBaseState.TweenOut && !instant)
            {
                return;
            }

            _sequence?.Kill();
            if (instant)
            {
                OnHidden();
                return;
            }

            State = UiBase.UIBaseState.TweenOut;
            _sequence = DOTween.Sequence()
                .Append(Container.DOScale(Vector3.zero, TWEEN_DURATION))
                .AppendCallback(OnHidden);
        }

        public void ForceHide()
        {
            HideCallback = null;
            Hide(true);
        }

        private void OnHidden()
        {
            State = UiBase.UIBaseState.Hidden;
            TargetElement = null;
            Container.localScale = Vector3.zero;
            Action<RewardTooltip> callback = HideCallback;
            HideCallback = null;
            callback?.Invoke(this);
        }

        private void KeepInsideParent()
        {
            if (!(Container.parent is RectTransform parent))
            {
                return;
            }

            float limit = Mathf.Max(0f, (parent.rect.width - Container.rect.width) / 2f - Margin);
            Vector2 position = Container.anchoredPosition;
            position.x = Mathf.Clamp(position.x, -limit, limit);
            Container.anchoredPosition = position;
        }
    }
}
