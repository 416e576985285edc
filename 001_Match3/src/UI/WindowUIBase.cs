/*
 * Base class for windows with animated show and hide. It moves a main panel and optional extra
 * panels, drives a dark veil behind the window, and tracks the TweenIn, Visible and TweenOut
 * states. ShowWindow shows the screen and the veil, then tweens in. Close tweens out, hides the
 * veil, calls OnClosed (which hides the screen) and then any caller action. While a transition
 * animates and InteractiveTransitions is false, a global input blocker count is raised and later
 * lowered. The instant variants skip the animations, and the fade methods tween the canvas group
 * alpha over half a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using DG.Tweening;
using Sirenix.OdinInspector;
using UI.DarkVeilUI;
using UnityEngine;

namespace UI
{
    public class WindowUIBase : ScreenUIBase
    {
        [FoldoutGroup("Base")][SerializeField] private DarkVeilComponentProxy _darkVeilComponentProxy;
        [FoldoutGroup("Base")][SerializeField][InfoBox("Window`s elements root with name Panel")] private RectTransform _panelRoot;
        [FoldoutGroup("Base")][SerializeField] private WindowUIBaseAnimators _animators;
        /// <summary>
        /// The three additional-panel lists are read by the same index as _additionalPanels. Each
        /// list needs at least as many entries as _additionalPanels, or the loops in TweenIn and
        /// TweenOut throw.
        /// </summary>
        [FoldoutGroup("Base")][SerializeField] private List<RectTransform> _additionalPanels;
        [FoldoutGroup("Base")][SerializeField] private List<WindowUIBaseAnimators> _additionalPanelsAnimators;
        [FoldoutGroup("Base")][SerializeField] private List<float> _additionalPanelsAnimatorsDurations_Show;
        [FoldoutGroup("Base")][SerializeField] private List<float> _additionalPanelsAnimatorsDurations_Hide;

        /// <summary>
        /// onTweenedIn is cleared after it runs, so a handler set once fires for one tween-in only.
        /// onTweenedOut is never cleared and fires on every tween-out.
        /// </summary>
        public Action onTweenedIn;
        public Action onTweenedOut;
        
        /// <summary>
        /// Returns the hide animator's Delay, or 0 when either the animators or the hide behaviour
        /// is missing.
        /// </summary>
        public float GetTweenOutDelay()
        {
            if (_animators == null || _animators.HideAnimatorBehavior == null)
            {
                return 0;
            }
            else
            {
                return _animators.HideAnimatorBehavior.Delay;
            }
        }
        
        /// <summary>
        /// Subclasses return true to keep input enabled during transitions. With false, the blocker
        /// count is raised while the main panel tweens.
        /// </summary>
        public virtual bool InteractiveTransitions => false;
        
        [Button]
        protected virtual void OnValidate()
        { }
        
        /// <summary>
        /// Returns this so setup calls can be chained after construction.
        /// </summary>
        public virtual WindowUIBase Initialize()
        {
            SetupScreen();
            return this;
        }
        
        public virtual void InstantShow()
        {
            // Snaps the main panel and every extra panel to an anchored position of zero instead
            // of animating them there.
            _panelRoot.anchoredPosition = Vector3.zero;
            
            _additionalPanels.Do(a => a.anchoredPosition = Vector3.zero);
            
            SetInteractable(true);
            Show();
            State = UIBaseState.Visible;
            DarkInstantShow();
        }
        
        public void ShowWindow()
        {
            // Show's return value picks the veil behaviour: true shows the veil at once, false
            // fades it in.
            bool darkShow = Show();
            
            if (darkShow) DarkInstantShow();
            else DarkShow();
            
            TweenIn();
        }
        
        public virtual void Close()
        {
            TweenOut();
        }
        
        public virtual void Close(Action preCompleteAction)
        {
            TweenOut(preCompleteAction);
        }
        
        /// <summary>
        /// Hides the veil at once and then runs OnClosed. Unlike TweenOut, this method does not
        /// itself call RemoveFromVisibleUI, fire onTweenedOut or set State.
        /// </summary>
        public virtual void InstantClose()
        {
            DarkInstantHide();
            
            OnClosed();
        }

        /// <summary>
        /// Every close path runs this hook: tweened, untweened and instant. Overrides should call
        /// base so the screen still gets hidden.
        /// </summary>
        protected virtual void OnClosed()
        {
            Hide();
        }
        
        [Button]
        public virtual void TweenIn()
        {
            // A second TweenIn while one is already running is ignored, which keeps the blocker
            // count from being raised twice.
            if (State == UIBaseState.TweenIn)
            {
                return;
            }
                
            State = UIBaseState.TweenIn;
            // Input stays off until OnTweened or the untweened branch below turns it back on.
            SetInteractable(false);
            
            if (_panelRoot != null && _animators.ShowAnimatorBehavior != null)
            {
                IncreaseBlockerCount("TweenIn begin ");
                
                void OnTweened()
                {
                    SetInteractable(true);
                    // Moves to Visible only if no TweenOut began during the animation, so a close
                    // that started meanwhile keeps its TweenOut state.
                    if (State == UIBaseState.TweenIn) State = UIBaseState.Visible;

                    onTweenedIn?.Invoke();
                    onTweenedIn = null;
                    
                    // Pairs with the IncreaseBlockerCount call above. The blocker is released only
                    // when the show animation reports completion.
                    DecreaseBlockerCount("TweenIn end ");
                }
                
                _animators.ShowAnimatorBehavior.Animate(
                    _panelRoot, OnTweened, GetComponent<Canvas>(), .15f);
            }
            else
            {
                SetInteractable(true);
                State = UIBaseState.Visible;
                onTweenedIn?.Invoke();
                onTweenedIn = null;
            }

            // Extra panels animate without a completion callback, so State, input and the blocker
            // depend only on the main panel's animation.
            for (int i = 0; i < _additionalPanels.Count; i++)
            {
                _additionalPanelsAnimators[i].ShowAnimatorBehavior.Animate(
                    _additionalPanels[i], null, GetComponent<Canvas>(), _additionalPanelsAnimatorsDurations_Show[i]);
            }
        }

        [Button]
        public void TweenOut()
        {
            TweenOut(null);
        }
        
        public virtual void TweenOut(Action postCompleteAction)
        {
            // Repeated close requests during a tween-out are ignored, so OnClosed and the caller's
            // action run once for that tween-out.
            if (State == UIBaseState.TweenOut)
            {
                return;
            }
            
            State = UIBaseState.TweenOut;
            SetInteractable(false);
            // If RemoveFromVisibleUI returns true, the veil is hidden at once; otherwise it fades
            // out.
            if (UiManager.RemoveFromVisibleUI(this))
            {
                DarkInstantHide();
            }
            else
            {
                DarkHide();
            }
            
            if (_panelRoot != null && _animators.HideAnimatorBehavior != null)
            {
                IncreaseBlockerCount("TweenOut begin ");
                
                // The order is onTweenedOut first, then OnClosed hides the screen, then the
                // caller's action, and last the blocker is released.
                void OnTweenedOut()
                {
                    onTweenedOut?.Invoke();
                    OnClosed();
                    postCompleteAction?.Invoke();
                    
                    DecreaseBlockerCount("TweenOut end ");
                }

                _animators.HideAnimatorBehavior.Animate(_panelRoot, OnTweenedOut, GetComponent<Canvas>(), .15f);
            }
            else
            {
                onTweenedOut?.Invoke();
                OnClosed();
                postCompleteAction?.Invoke();
            }
            
            for (int i = 0; i < _additionalPanels.Count; i++)
            {
                _additionalPanelsAnimators[i].HideAnimatorBehavior.Animate(
                    _additionalPanels[i], null, GetComponent<Canvas>(), _additionalPanelsAnimatorsDurations_Hide[i]);
            }
        }

        /// <summary>
        /// The concrete type is appended to the reason; for example "TweenOut end " on a window of
        /// type UI.MyWindow gives "TweenOut end UI.MyWindow". The InteractiveTransitions check must
        /// give the same answer as at the matching Increase, or the count drifts.
        /// </summary>
        private void DecreaseBlockerCount(string reason = null)
        {
            if (!InteractiveTransitions)
            {
                EventSystemController.DecreaseBlockerCount(reason + GetType());
            }
        }

        private void IncreaseBlockerCount(string reason = null)
        {
            if (!InteractiveTransitions)
            {
                EventSystemController.IncreaseBlockerCount(reason + GetType());
            }
        }

        #region Dark

        /// <summary>
        /// The veil is optional, and every Dark method does nothing when no proxy is assigned.
        /// </summary>
        public bool HasDark()
        {
            return _darkVeilComponentProxy != null;
        }
      
        public void DarkShow()
        {
            if (HasDark()) _darkVeilComponentProxy.Show();
        }

        public void DarkInstantShow()
        {
            if (HasDark()) _darkVeilComponentProxy.InstantShow();
        }

        public void DarkHide(TweenCallback tweenCallback = null)
        {
            if (HasDark()) _darkVeilComponentProxy.Hide(tweenCallback);
        }

        public void DarkInstantHide()
        {
            if (HasDark()) _darkVeilComponentProxy.InstantHide();
        }
        
        [UIAction]
        public virtual void OnDarkVeilClicked()
        {
            Close();
            
            OnAnyCancel();
        }
        
        [UIAction]
        public virtual void OnCancelClick()
        {
            Close();
            
            OnAnyCancel();
            
            GameSession.FSM.State.PlayCloseSound();
        }
        
        /// <summary>
        /// Hook run after Close is started by both the veil click and the cancel button; it is
        /// empty by default.
        /// </summary>
        public virtual void OnAnyCancel() { }
        #endregion

        /// <summary>
        /// Sets the always-visible flag and returns this, so the call can be chained.
        /// </summary>
        public WindowUIBase SetAlwaysVisible(bool state)
        {
            IsAlwaysVibisleFlag = state;
            return this;
        }

        /// <summary>
        /// Fades the canvas group alpha to 0 over 0.5 seconds, then closes instantly and runs the
        /// callback.
        /// </summary>
        public void FadeIn(TweenCallback callback = null)
        {
            var seq = DOTween.Sequence();
            seq.Append(_canvasGroup.DOFade(0, 0.5f)).AppendCallback(() =>
            {
                InstantClose();
                callback?.Invoke();
            });
        }
        
        public void FadeOut(TweenCallback callback)
        {
            // InstantShow runs before the fade starts, so the panels are in place and input is on
            // while the alpha rises to 1 over 0.5 seconds.
            InstantShow();
            var seq = DOTween.Sequence();
            seq.Append(_canvasGroup.DOFade(1, 0.5f)).AppendCallback(callback);
        }
        
        /// <summary>
        /// Turns the veil object on or off directly, bypassing its Show and Hide animations.
        /// </summary>
        protected void SetDarkVeilEnabled(bool enabled)
        {
            if (HasDark())
            {
                _darkVeilComponentProxy.gameObject.SetActive(enabled);
            }
        }
    }
}
