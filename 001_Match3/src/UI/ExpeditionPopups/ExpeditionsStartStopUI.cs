/*
 * Expedition popup for starting or leaving an expedition; its look is picked by the start or stop
 * state given to StateViewContainer. Play marks the saga tutorial done, saves progress, runs
 * OnPlay, clears the town view and enters the expedition. Exit and cancel log their choice on the
 * model. Closing resumes the event chain.
 */
using System;
using UI.Core.Popup;
using UI.Core.State;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ExpeditionPopups
{
    public  class ExpeditionsStartStopUI : ExpeditionsPopup
    {
        /// <summary>
        /// Values for the state argument of Initialize, copied into StateViewContainer.State.
        /// </summary>
        public const string STATE_START = "start";
        public const string STATE_STOP = "stop";
        
        public StateViewContainer StateViewContainer;
        public Button PlayButton;
        public GameObject TUTORIAL_TEMP_Hand;
        public Action OnPlay;

        public void Initialize(LoadableContent.Expeditions.ExpeditionModel model, string state)
        {
            Initialize(model);
            StateViewContainer.State = state;
        }
        
        [UICallback]
        public void OnPlayButtonClick()
        {
            _model.ExpeditionData.SagaTutorialCompleted = true;
            // Saved before OnPlay and Enter run, so the completed tutorial flag is stored first.
            GameSession.PlayerProgress.SavePlayerProgress();
            
            OnPlay?.Invoke();
            Town.TownViewSystem.Clear();
            
            _model.Enter();
            PlayButtonSound();
        }
        
        [UICallback]
        public void OnExitClick()
        {
            _model.TrackAction("LEAVE_ACCEPT");
            _model.Exit();
            PlayButtonSound();
        }
        [UIAction]
        public void OnNoClick()
        {
            _model.TrackAction("LEAVE_CANCEL");
            OnCancelClick();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
