using System;
using Analytics.Events;
using UnityEngine;

namespace Managers.Ads
{
    /// Rewarded video ads by placement, through the ironSource SDK: when it has no ad, CanShow is false and Show
    /// calls the fail callback; the SDK's rewarded event calls the success callback of the ad shown.
    public class AdsManager
    {
        public enum Placement
        {
            AddLives,
            AddMoves,
            DailyBonus
        }

        private readonly GameSession _gameSession;
        private bool _paused;
        private Action<IronSourcePlacement> _onSuccess;

        public AdsManager(GameSession gameSession)
        {
            _gameSession = gameSession;
        }

        public void Init()
        {
            IronSourceEvents.onRewardedVideoAdRewardedEvent += placement => _onSuccess?.Invoke(placement);
        }

        public void OnApplicationPaused(bool pauseState)
        {
            _paused = pauseState;
        }

        public bool CanShow(Placement placement)
        {
            return !_paused && IsRewardedVideoAvailable(placement);
        }

        public void OnAdOffered(Placement placement)
        {
            Track(AdEvent.OFFERED, placement);
        }

        /// Returns whether the ad started; when it cannot, onFail is called at once.
        public bool Show(Placement placement, Action<IronSourcePlacement> onSuccess, Action onFail)
        {
            if (!CanShow(placement))
            {
                Debug.Log("AdsManager: no ad available for " + placement);
                Track(AdEvent.FAILED, placement);
                onFail?.Invoke();
                return false;
            }

            Track(AdEvent.SHOW, placement);
            _onSuccess = onSuccess;
            IronSource.Agent.showRewardedVideo(placement.ToString());
            return true;
        }

        private static bool IsRewardedVideoAvailable(Placement placement)
        {
            return IronSource.Agent.isRewardedVideoAvailable() &&
                   !IronSource.Agent.isRewardedVideoPlacementCapped(placement.ToString());
        }

        private void Track(string action, Placement placement)
        {
            if (_gameSession.BGSEventDispatcher == null)
                return;

            var level = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1;
            _gameSession.BGSEventDispatcher.DispatchEvent(new AdEvent(action, placement.ToString(), level));
        }
    }
}
