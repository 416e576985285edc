using System;
using Welrafen.MCMU.Managers;
using Welrafen.Managers.Social;
using Events.UIEvents;
using Helpers.Log;
using UnityEngine;

/// <summary>
/// Вызывается при авторизации пользовалетя в Фейсбуке
/// 
/// Авторизация может произойти при запуске приложения, когда включен автоматический вход в Фейбук
/// или при нажатии кнопки логина в профиле
/// </summary>

namespace EventHandlers
{
    class FacebookLoginnedHandler : EventHandler<FacebookLoginnedEvent>
    {
        /// <summary>
        /// The dispatcher is notified first, then the id is recorded through a command, then the
        /// inbox is loaded. The empty callback ignores inbox completion.
        /// </summary>
        public override void Handle(GameSession gameSession, FacebookLoginnedEvent e)
        {
            gameSession.BGSEventDispatcher.OnFacebookConnected(FacebookManager.Instance);
            gameSession.CommandProcessor.Execute(new FBAuthorizedCommand(e.facebookId));

            gameSession.MessageManager.LoadInbox(e.facebookId, () => { });
        }
    }
}
