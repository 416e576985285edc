/*
 * Screen with one Next button. It disables itself, plays a click sound, and runs the callback
 * stored by Initialize. It then destroys itself a quarter second later.
 */
using System;
using UniRx;
using UnityEngine;

namespace UI.Stories.StoriesNextUI
{
    public class StoriesNextUI : ScreenUIBase
    {
        private Action _onNextClick;
        
        public void Initialize(Action onNextClick)
        {
            _onNextClick = onNextClick;
        }
        
        public void OnNextClick()
        {
            // Blocks further clicks at once, so the callback runs only once even during the
            // destroy delay.
            SetInteractable(false);
            GameSession.FSM.State.PlayButtonSound();
            
            // A null callback is allowed; then the click only plays the sound and destroys the
            // screen.
            _onNextClick?.Invoke();

            Observable.Timer(TimeSpan.FromSeconds(0.25))
                .Subscribe(l=>
                {
                    Destroy();
                });
        }
    }
}
