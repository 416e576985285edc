/*
 * Base popup screen that animates a root rect in and out through show and hide animator behaviors,
 * with a veil behind it. Opening goes ShowWindow, then TweenIn; closing goes Close, then TweenOut,
 * then OnClosed. Each falls back to the instant path when the root or the behavior is missing.
 * State stops a transition from being re-entered while it runs, and the event-system blocker count
 * stays raised during each animation unless InteractiveTransitions returns true.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UI.UIAnimatorBehavior;
using Object = UnityEngine.Object;

namespace UI.Core.Popup
{
    public class Popup : ScreenUIBase
    {
        public PopupContainer Container;
        /// <summary>
        /// One-shot callbacks: each fires when its animated transition completes and is then
        /// cleared, so it must be set again before the next transition.
        /// </summary>
        public System.Action OnTweenIn;
        public System.Action OnTweenOut;
        
        public Veil Veil => Container.Veil;
        public RectTransform Root => Container.Root;
        public PopupAnimators Animators => Container.Animators;

        // NOTE: If a popup does not want to block the interactions while transitions, override this property and return true
        public virtual bool InteractiveTransitions => false;
        
        private void OnValidate()
        {
            // Editor-time convenience that picks up a PopupContainer on the same GameObject when
            // none is assigned.
            if (Container == null) Container = GetComponent<PopupContainer>();
        }

        protected override void Awake()
        {
            base.Awake();
            
            // These subscriptions are the only route by which the container's veil and close
            // clicks reach OnDarkVeilClicked and OnCancelClick.
            Container.Raycaster.ThisScreen = this;
            Container.OnVeilClick += OnDarkVeilClicked;
            Container.OnCloseClick += OnCancelClick;
        }

        public override void Initialize()
        {
            base.Initialize();
            
            SetupScreen();
        }

        public void InstantShow()
        {
            // No animation here: the root snaps to the origin and the veil appears at once.
            Root.anchoredPosition = Vector3.zero;
            SetInteractable(true);
            Show();
            
            State = UIBaseState.Visible;
            ShowVeil(true);
        }

        public void ShowWindow()
        {
            // The bool that Show returns is passed as the veil's instant flag.
            ShowVeil(Show());
            TweenIn();
        }

        public virtual void Close()
        {
            TweenOut();
        }

        public virtual void Close(System.Action preCompleteAction)
        {
            TweenOut(preCompleteAction);
        }

        public virtual void InstantClose()
        {
            HideVeil();
            OnClosed();
        }

        protected virtual void OnClosed()
        {
            Hide();
        }

        [Button]
        public virtual void TweenIn()
        {
            // A second TweenIn during a running one is ignored and does not restart the animation.
            if(State == UIBaseState.TweenIn)
                return;
            State = UIBaseState.TweenIn;

            if(Root != null && Animators.ShowAnimatorBehavior != null)
            {
                SetInteractable(false);
                // This increment is paired with the decrement at the end of the completion
                // callback.
                IncreaseBlockerCount();
                Animators.ShowAnimatorBehavior.Animate(Root, () =>
                {
                    SetInteractable(true);
                    
                    // The state is promoted to Visible only if no TweenOut began during the show
                    // animation, so a popup that is closing is not marked visible.
                    if (State == UIBaseState.TweenIn)
                        State = UIBaseState.Visible;
                    
                    OnTweenIn?.Invoke();
                    OnTweenIn = null;
                    
                    DecreaseBlockerCount();
                }, GetComponent<Canvas>());
            }
            else
            {
                InstantShow();
            }

            PlayOpenSound();
        }
        
        [Button]
        public void TweenOut()
        {
            TweenOut(null);
        }

        public virtual void TweenOut(System.Action postCompleteAction)
        {
            if(State == UIBaseState.TweenOut)
                return;
            State = UIBaseState.TweenOut;
            
            // The result of RemoveFromVisibleUI decides whether the veil hides instantly.
            HideVeil(UiManager.RemoveFromVisibleUI(this));
            
            if(Root != null && Animators.HideAnimatorBehavior != null)
            {
                SetInteractable(false);
                IncreaseBlockerCount();
                Animators.HideAnimatorBehavior.Animate(Root, () =>
                {
                    OnTweenOut?.Invoke();
                    OnTweenOut = null;
                
                    OnClosed();
                    // The caller's action runs only after OnClosed has hidden the popup.
                    postCompleteAction?.Invoke();
                    
                    DecreaseBlockerCount();
                }, GetComponent<Canvas>());
            }
            else
            {
                InstantClose();
                postCompleteAction?.Invoke();
            }
        }

        private void DecreaseBlockerCount()
        {
            if (!InteractiveTransitions)
                EventSystemController.DecreaseBlockerCount(this);
        }

        private void IncreaseBlockerCount()
        {
            if (!InteractiveTransitions)
                EventSystemController.IncreaseBlockerCount(this);
        }
        
        public void ShowVeil(bool instant = false, TweenCallback callback = null)
        {
            if(Veil != null)
                Veil.Show(instant, callback);
        }
        
        public void HideVeil(bool instant = false, TweenCallback callback = null)
        {
            if (Veil != null)
                Veil.Hide(instant, callback);
        }
        
        [UIAction]
        public virtual void OnDarkVeilClicked()
        {
            // Veil clicks and cancel clicks both close the popup and play the close sound through
            // OnAnyCancel. Only the cancel button also plays the button sound.
            Close();
            
            OnAnyCancel();
        }

        [UIAction]
        public virtual void OnCancelClick()
        {
            Close();
            
            OnAnyCancel();
            
            PlayButtonSound();
        }

        public virtual void OnAnyCancel()
        {
            PlayCloseSound();
        }

        public void FadeIn(TweenCallback callback = null)
        {
            // Fades the canvas group to transparent over 0.5 s, then closes instantly and runs the
            // callback.
            DOTween.Sequence()
                .Append(_canvasGroup.DOFade(0, 0.5f))
                .AppendCallback(() =>
                {
                    InstantClose();
                    callback?.Invoke();
                });
        }

        public void FadeOut(TweenCallback callback)
        {
            // Shows the popup instantly first, so the canvas group can fade up to full opacity
            // over 0.5 s before the callback runs.
            InstantShow();
            DOTween.Sequence()
                .Append(_canvasGroup.DOFade(1, 0.5f))
                .AppendCallback(callback);
        }

        protected virtual void PlayButtonSound()
        {
            // Sounds are delegated to the current state of the session's FSM.
            GameSession.FSM.State.PlayButtonSound();
        }

        protected virtual void PlayOpenSound()
        {
            GameSession.FSM.State.PlayOpenSound();
        }
        
        protected virtual void PlayCloseSound()
        {
            GameSession.FSM.State.PlayCloseSound();
        }
    }

    /// <summary>
    /// Serialized pair of animator behaviors. Leaving either one null makes the matching transition
    /// instant.
    /// </summary>
    [System.Serializable]
    public class PopupAnimators
    {
        public UIAnimatorBehaviorBase ShowAnimatorBehavior;
        public UIAnimatorBehaviorBase HideAnimatorBehavior;
    }
}
