using Events.UIEvents;

namespace EventHandlers
{
    /// <summary>
    /// Событие аккаунта Фейсбука: профиль игрока загружен после входа — игра принимает вход (FacebookLoginnedHandler)
    /// </summary>
    class FacebookEventHandler : EventHandler<FacebookEvent>
    {
        public const string USER_PROFILE_LOADED = "FacebookEvent.USER_PROFILE_LOADED";

        public override void Handle(GameSession gameSession, FacebookEvent e)
        {
            if (e.Type == USER_PROFILE_LOADED)
                new FacebookLoginnedHandler().Handle(gameSession, new FacebookLoginnedEvent(e.UserId));
        }
    }
}
