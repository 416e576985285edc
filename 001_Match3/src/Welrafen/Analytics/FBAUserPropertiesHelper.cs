using Welrafen.Managers.Social;

namespace Welrafen.Analytics
{
    /// <summary>
    /// Sets the player's id and user properties (Facebook login, level reached) in Firebase Analytics.
    /// </summary>
    public static class FBAUserPropertiesHelper
    {
        private static GameSession _gameSession;

        public static void Init(GameSession gameSession)
        {
            _gameSession = gameSession;
        }

        /// <summary>The player's id as the analytics user id (kept until Firebase is up).</summary>
        public static void SetUserId()
        {
            if (_gameSession == null)
                return;

            _gameSession.SetFirebaseUserID(_gameSession.UserId);
        }

        /// <summary>The player's Facebook login and level as user properties, once Firebase is up.</summary>
        public static void TrySetUserProperties()
        {
            if (_gameSession == null || _gameSession.FirebaseApp == null)
                return;

            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("fb_logged_in", FacebookManager.Instance.IsLoggedIn() ? "1" : "0");
            if (_gameSession.PlayerProgress != null)
                Firebase.Analytics.FirebaseAnalytics.SetUserProperty("level", (_gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1).ToString());
        }
    }
}
