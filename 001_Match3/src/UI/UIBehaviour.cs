using System;
using Utils;

namespace UI
{
    /// <summary>Opens a screen only when what it needs is there; otherwise runs the fallback (e.g. the no-internet popup).</summary>
    public static class UIBehaviour
    {
        public static void Behave<T>(GameSession gameSession, UIPath path, Action<T> onOpened, Func<GameSession, bool> isAvailable, Action onUnavailable) where T : UiBase
        {
            if (isAvailable != null && !isAvailable(gameSession))
            {
                onUnavailable?.Invoke();
                return;
            }

            UiManager.CreateUI<T>(gameSession, path, onOpened);
        }

        /// <summary>The bank can sell only once the store has given its products (the in-app manager is initialised).</summary>
        public static bool IsBankAvailable(GameSession gameSession)
        {
            return gameSession.InAppGameManager != null && gameSession.InAppGameManager.IsInited;
        }
    }
}
