/*
 * Plays the sphere's Animator states and holds one completion callback until OnAnimationComplete
 * fires it. Play replaces the stored callback first, so a callback left by an earlier Play is
 * dropped.
 */
using System;
using UnityEngine;

namespace Town.Buildings.View.Sphere
{
    [Serializable]
    public class SphereAnimator : MonoBehaviour
    {
        private Action _onComplete;
        [SerializeField] private Animator _animator;
        
        public void PlayDefault()
        {
            Play(SphereAnimation.Normal, null, false);
        }

        public void OnAnimationComplete()
        {
            _onComplete?.Invoke();
            // Cleared after invoking, so one Play yields at most one completion.
            _onComplete = null;
        }

        public void Play(SphereAnimation characterAnimation, Action onComplete, bool reset)
        {
            _onComplete = onComplete;

            // Only Click plays its own state; None, Normal and Destroy all play "Normal", and an
            // undefined enum value throws.
            switch (characterAnimation)
            {
                case SphereAnimation.None:
                    PlayNormal();
                    break;
                case SphereAnimation.Normal:
                    PlayNormal();
                    break;
                case SphereAnimation.Click:
                    PlayClick();
                    break;
                case SphereAnimation.Destroy:
                    PlayNormal();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(characterAnimation), characterAnimation, null);
            }
        }

        private void PlayClick()
        {
            // Without an assigned Animator nothing plays, but the callback from Play is still
            // stored.
            if (_animator != null)
            {
                _animator.Play("Click");
            }
        }

        private void PlayNormal()
        {
            if (_animator != null)
            {
                _animator.Play("Normal");
            }
        }
    }
}
