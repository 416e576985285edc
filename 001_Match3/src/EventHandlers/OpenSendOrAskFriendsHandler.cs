/*
 * Opens a friends window for asking for lives, built on a shared generic handler whose subclasses
 * supply a message type and a window. The base handler first checks the Facebook session and looks
 * for at least one friend that passes the message manager's check for that type. If none does, it
 * shows a "no gifts" description popup instead. Otherwise it wraps each friend that passes in a
 * user model and hands the list to the window the subclass creates.
 */
using Weldavo.Core.Extensions;
using Welrafen.Managers.Social;
using Welrafen.MCMU.Managers.Messages;
using Events.UIEvents;
using UI.AskUI;
using UI.DescriptionUI;

namespace EventHandlers
{
    internal class OpenAskFriendsWindowHandler : OpenAskOrSendFriendsWindowHandler<OpenAskFriendsWindowEvent>
    {
        protected override MessageType GetTtype()
        {
            return MessageType.LIVE_REQUEST_MESSAGE;
        }

        protected override FBFriendsUIBase CreateWindow(GameSession gameSession)
        {
            return UiManager.GetOrCreateUi<AskLivesUI>(gameSession);
        }
    }

    internal abstract class OpenAskOrSendFriendsWindowHandler<T> : EventHandler<T> where T : UIEventBase
    {
        protected abstract MessageType GetTtype();

        protected abstract FBFriendsUIBase CreateWindow(GameSession gameSession);

        public override void Handle(GameSession gameSession, T e)
        {
            var type = GetTtype();
            // A failed check returns from here, so CreateWindow is never called in that case.
            if (!IsValid(gameSession, type))
            {
                var s = UiManager.GetOrCreateUi<DescriptionUI>(gameSession);
                s.Initialize("popup.messages.no_gifts");
                s.ShowWindow();
                return;
            }

            var ui = CreateWindow(gameSession);

            // Uses the same filter as IsValid. The index argument of Select is ignored.
            var friends = FacebookManager.Instance.Friends.All
                .Where(f => gameSession.MessageManager.ValidateFriendByMessageType(f, type))
                .Select((user, i) => new FBUserModel(user))
                .ToList();
            ui.Initialize(friends);
            ui.ShowWindow();
        }

        private bool IsValid(GameSession gameSession, MessageType type)
        {
            // The null tests come first, and || short-circuits, so Any is only reached when
            // Friends and Friends.All are both non-null.
            if (!FacebookManager.Instance.IsAuthenticated ||
                FacebookManager.Instance.Friends == null ||
                FacebookManager.Instance.Friends.All == null
                || !FacebookManager.Instance.Friends.All.Any(f => gameSession.MessageManager.ValidateFriendByMessageType(f, type)))
            {
                return false;
            }

            return true;
        }
    }
}
