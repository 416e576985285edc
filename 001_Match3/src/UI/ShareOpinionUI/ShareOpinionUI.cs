/*
 * Rating prompt window. Later only closes it. Feedback closes it, marks the rate-app state as set
 * through the command processor, builds a market URI from the application identifier and opens it,
 * then shows the thanks window after one second.
 */
using System;
using UI.RateThanksUI;
using UniRx;
using UnityEngine;

namespace UI.ShareOpinionUI
{
    public class ShareOpinionUI : WindowUIBase
    {
        [UIAction]
        public void OnLater()
        {
            Close();
        }
        
        [UIAction]
        public void OnFeedback()
        {
            Close();
            GameSession.CommandProcessor.Execute(new SetRateAppStateCommand(true));
            
            string appIdentifier = $"market://details?id={Application.identifier}";
            Application.OpenURL(appIdentifier);
            
            Debug.Log(Application.identifier);

            // AddTo(this) ties the timer to this component's lifetime, so if the object is
            // destroyed within the second, the thanks window never appears.
            Observable.Timer(TimeSpan.FromSeconds(1f))
                .Subscribe(l =>
                {
                    var rateThanksUI = UiManager.GetOrCreateUi<RateThanksUI.RateThanksUI>(this.GameSession);
                    rateThanksUI.Initialize()
                        .ShowWindow();
                })
                .AddTo(this);
        }
    }
}
