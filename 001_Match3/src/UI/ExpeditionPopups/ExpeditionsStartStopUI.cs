using System;
using UI.Core.Popup;
using UI.Core.State;
using UI.Gallery.Main;
using UI.SagaEvents.SnackMemory;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ExpeditionPopups
{
    public  class ExpeditionsStartStopUI : ExpeditionsPopup
    {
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
            aqf.ExpeditionData.SagaTutorialCompleted = true;
            GameSession.PlayerProgress.SavePlayerProgress();
            
            OnPlay?.Invoke();
            Town.TownViewSystem.Clear();
            
            aqf.Enter();
            PlayButtonSound();
        }
        
        [UICallback]
        public void OnExitClick()
        {
            aqf.TrackAction("LEAVE_ACCEPT");
            aqf.Exit();
            PlayButtonSound();
        }
        [UIAction]
        public void OnNoClick()
        {
            aqf.TrackAction("LEAVE_CANCEL");
            OnCancelClick();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
