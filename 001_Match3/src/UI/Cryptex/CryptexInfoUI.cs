/*
 * Cryptex info popup. Initialising it starts a localized countdown from the model's timer delegate
 * and logs a "show" popup action. Pressing play logs "play" and clears the pending event chain. It
 * then marks the cryptex tutorial complete and saves progress, closes the window, and opens level
 * selection for a saga context unless that screen is already visible. Once closed, the window
 * resumes the event chain with the standard resumer.
 */
using Welrafen;
using Welrafen.MCMU.GD;
using Assets.Scripts.LoadableContent.Logic;
using Events.UIEvents.Town;
using LoadableContent.CryptexGD;
using UI.Common.Timer;
using UnityEngine;
using UiReactive = UniRx.UI;
using UniRx;
using Utils;
using Utils.LocaleData;
using Events.UIEvents;
using TMPro;

namespace UI.Cryptex
{
    public class CryptexInfoUI : WindowUIBase
    {
        public TimerComponentProxy TimerProxy;

        CryptexModel _model;

        public WindowUIBase Initialize(CryptexModel model)
        {
            base.Initialize();
            // The timer reads the parameter, not _model, so this call can come before the field is
            // assigned.
            SetTimer(model.GetTimerInSeconds);

            _model = model;
            _model.Tracker.TrackPopupAction(model, "show");
            return this;
        }

        [UIAction]
        public void OnClickPlay()
        {
            _model.Tracker.TrackPopupAction(_model, "play");
            GameSession.EventChainManager.Clear();
            GameSession.PlayerProgress.CryptexState.TutorialCompleteState = true;
            GameSession.PlayerProgress.SavePlayerProgress();

            Close();

            // This check runs after Close, so a select-level window that is already open is not
            // opened a second time.
            if (!UiManager.IsVisible<ExitLevelUI.SelectLevelUI.SelectLevelUI>())
            {            
                var context = GameSession.Match3ContextKeeper.CreateContext(Match3.Match3ContextType.Saga);
                UIEventManager.OnEvent(new OpenSelectLevelEvent(true, context));
            }            
        }
                
        void SetTimer(System.Func<long> countdown)
        {            
            if (TimerProxy != null)
            {
                TimerProxy.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
                TimerProxy.Countdown(countdown);
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }        
    }
}
