using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace UI.Components.TweenIn
{
    // Slides the HUD's panels in from their hidden offsets and back out of the screen.
    public class UIPanelsAnimator : MonoBehaviour
    {
        [Serializable]
        public class Panel
        {
            public RectTransform Root;
            public float ShownY;
            public float HiddenY;
        }

        public List<Panel> Panels = new List<Panel>();
        public float Duration = 0.25f;

        private Sequence _sequence;

        public void TweenIn(Action onComplete = null)
        {
            Tween(true, onComplete);
        }

        public void TweenOut(Action onComplete = null)
        {
            Tween(false, onComplete);
        }

        public void InstantTweenIn()
        {
            SetInstant(true);
        }

        public void InstantTweenOut()
        {
            SetInstant(false);
        }

        private void Tween(bool shown, Action onComplete)
        {
            _sequence?.Kill();
            _sequence = DOTween.Sequence();
            foreach (var panel in Panels)
            {
                _sequence.Join(panel.Root.DOAnchorPosY(shown ? panel.ShownY : panel.HiddenY, Duration));
            }
            _sequence.AppendCallback(() => onComplete?.Invoke());
        }

        private void SetInstant(bool shown)
        {
            _sequence?.Kill();
            foreach (var panel in Panels)
            {
                var position = panel.Root.anchoredPosition;
                panel.Root.anchoredPosition = new Vector2(position.x, shown ? panel.ShownY : panel.HiddenY);
            }
        }
    }
}
