/*
 * Drives a dialogue bubble. Show sets the localized text key, resets the timer, rebinds the
 * animator and plays Show with the collider enabled. Update counts time while showing and calls
 * PlayHide once CloseTime is reached; PlayHide plays Hide, disables the collider and stops the
 * counting.
 */
using Weldavo.Core.ComponentProxy;
using UnityEngine;

namespace Town.Dialogue.View
{
    public class DialogueComponentProxy : ComponentProxy<DialogueComponent>
    {
        public int SortingOrder = 100;

        private float _showTime;
        private bool _isShowing;

        public override void OnValidate()
        {
            // Editor changes to SortingOrder reach the canvas at once, but only when the component
            // exists.
            if (IsComponentExists) SetSortingOrder();
        }

        private void SetSortingOrder()
        {
            Component.Canvas.sortingOrder = SortingOrder;
        }

        protected override void OnInitInstance()
        {
            base.OnInitInstance();
            SetSortingOrder();
        }

        public void Show(string key)
        {
            SetText(key);
            PlayShow();
        }

        private void SetText(string key)
        {
            Component.Text.UpdateKey(key);
        }

        private void ShowOrHide(bool state)
        {
            _isShowing = state;
            Component.Animator.Play(state ? "Show" : "Hide");
            Component.Collider2D.enabled = state;
        }

        private void PlayShow()
        {
            UpdateCloseTimer();
            // Rebind resets the animator so Show restarts even when a bubble is already visible.
            Component.Animator.Rebind();

            ShowOrHide(true);
        }

        public void PlayHide()
        {
            ShowOrHide(false);
        }

        private void UpdateCloseTimer()
        {
            _showTime = 0f;
        }

        private void Update()
        {
            if (!_isShowing) return;

            // With a CloseTime of 3, time accumulates frame by frame and the bubble hides on the
            // first frame after 3 seconds have passed.
            if (_showTime < Component.CloseTime)
            {
                _showTime += Time.deltaTime;
            }
            else
            {
                PlayHide();
            }
        }
    }
}
