using System;
using Analytics.Events;
using UnityEngine;

namespace Managers.Ads
{
    /// Rewarded video ads by placement. No ad network is reachable on this machine: no ad is ever available,
    /// so CanShow is false and Show goes through the "no ad available" path (the fail callback).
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

        public AdsManager(GameSession gameSession)
        {
            _gameSession = gameSession;
        }

        public void Init()
        {
            Debug.Log("AdsManager: no ad network on this machine, no ad available");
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
            return true;
        }

        private static bool IsRewardedVideoAvailable(Placement placement)
        {
            return false;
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
