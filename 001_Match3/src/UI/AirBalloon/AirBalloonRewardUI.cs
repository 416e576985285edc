/*
 * Air balloon reward window that shows the normal or premium balloon to match the player's balloon
 * state, and resumes the event chain with an AirBalloonResumer after closing.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Helpers;
using Weldavo.Core.Extensions;
using SelfOrderableEventChain.Resumers;
using UI.Prize;
using UnityEngine;

namespace UI.AirBalloon
{
    public class AirBalloonRewardUI : RewardUIBase
    {
        #region fields

        public GameObject AirBalloonNormal;
        public GameObject AirBalloonPremium;
        
        #endregion

        public override WindowUIBase Initialize(List<Reward> rewards, Action onComplete)
        {
            // The state is read on each Initialize, so a reused window follows the current premium
            // flag.
            SetAirBalloonState(GameSession.PlayerProgress.AirBalloonState.IsPremium());
            
            return base.Initialize(rewards, onComplete);
        }

        public override void Close()
        {
            base.Close();
            GameSession.EventChainManager.ResumeChain(new AirBalloonResumer());
        }

        #region airBalloons
        
        private void SetAirBalloonState(bool isPremium)
        {
            // Opposite flags keep exactly one of the two balloon objects active.
            AirBalloonNormal.SetActive(!isPremium);
            AirBalloonPremium.SetActive(isPremium);
        }
        #endregion
    }
}
