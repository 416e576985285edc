/*
 * Shows a mail popup for lives, with one panel for lives that friends have sent and one for lives
 * that friends have asked for. The window height depends on how many panels have content.
 * Initialize builds a MessengerModel from the message manager's received and requested lists. Only
 * senders found among the Facebook friends are kept, and the rest are passed to DeleteMessages.
 * The model then drives SetSize and the two Set...Message methods, which hide an empty panel or
 * fill it with a localized summary. Receiving runs a ReceivedLivesCommand and deletes the received
 * messages; sending answers every requester and deletes the requests. Both then broadcast the new
 * inbox length and close.
 */
using System.Collections.Generic;
using UI.Common;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.Managers.Messages;
using Welrafen.Managers.Social;
using Events.UIEvents;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.MessengerUI
{
    public class MessengerUI : WindowUIBase
    {
        public MessageView ReceiveView;
        public MessageView SendView;
        /// <summary>
        /// SetSize applies SingleHeight when zero or one panel has content and DoubleHeight when
        /// both do.
        /// </summary>
        public float SingleHeight;
        public float DoubleHeight;

        public RectTransform RootRect;

        /// <summary>
        /// Cached from the session in Initialize; the model building and both click handlers depend
        /// on it being set first.
        /// </summary>
        private MessageManager messagesManager;

        public WindowUIBase Initialize()
        {
            base.Initialize();
            messagesManager = GameSession.MessageManager;
            CreateModelAndInitialize();
            return this;
        }

        private void CreateModelAndInitialize()
        {
            MessengerModel model = new MessengerModel();

            // Messages from senders missing from the friend list are gathered from both lists and
            // deleted in one call, so they never reach the model.
            List<MessageInfo> notFriends = new List<MessageInfo>();
            foreach (MessageInfo messageInfo in messagesManager.ReceivedMessages)
            {
                FBUser receiveModel = FacebookManager.Instance.Friends.GetFriend(messageInfo.SenderId);
                if (receiveModel == null)
                {
                    notFriends.Add(messageInfo);
                    continue;
                }
                // One entry is added per friend message, so the panel's count follows the number
                // of kept messages.
                model.ReceiveLives.Add(receiveModel);
            }

            foreach (MessageInfo messageInfo in messagesManager.RequestedMessages)
            {
                FBUser sendModel = FacebookManager.Instance.Friends.GetFriend(messageInfo.SenderId);
                if (sendModel == null)
                {
                    notFriends.Add(messageInfo);
                    continue;
                }
                model.SendLives.Add(sendModel);
            }

            messagesManager.DeleteMessages(GameSession.PlayerProgress.facebookID, notFriends);

            Initialize(model);
        }

        /// <summary>
        /// Public so a prebuilt model can be shown without going through the message manager.
        /// </summary>
        public void Initialize(MessengerModel model)
        {
            SetSize(model);
            SetReceiveMessage(model.ReceiveLives);
            SetSendMessage(model.SendLives);
        }

        private void SetSize(MessengerModel model)
        {
            int size = 0;
            // Counts the non-empty lists; for example, received only gives 1 and both give 2.
            size += model.ReceiveLives.IsNullOrEmpty() ? 0 : 1;
            size += model.SendLives.IsNullOrEmpty() ? 0 : 1;
            SetSize(size);
        }

        public void SetReceiveMessage(MessageModel model)
        {
            if (model.IsNullOrEmpty())
            {
                ReceiveView.gameObject.SetActive(false);
                return;
            }

            ReceiveView.gameObject.SetActive(true);
            // The summary text is written into the model before the view is initialized from it.
            model.Message = GetAskMessage(model);
            ReceiveView.Initialize(model);
        }

        public void SetSendMessage(MessageModel model)
        {
            if (model.IsNullOrEmpty())
            {
                SendView.gameObject.SetActive(false);
                return;
            }

            SendView.gameObject.SetActive(true);
            model.Message = GetSendMessage(model);
            SendView.Initialize(model);
        }

        public void SetSize(int size)
        {
            // Any size above 1 picks DoubleHeight, while 0 and 1 both use SingleHeight.
            RootRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size > 1 ? DoubleHeight : SingleHeight);
        }

        public string GetAskMessage(MessageModel model)
        {
            // An empty model throws here; the Set...Message methods return early on empty, so they
            // never reach this.
            if (model.Count == 0)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // One sender uses the ".1" key with that name, two use ".2" with only the first name,
            // and more use ".n" with the first name and the number of others. For example, 5
            // senders pass the first name and 4.
            if (model.Count == 1)
            {
                Debug.Log(model.FirstUserName);
                return LocaleManager.Instance.GetText("popup.messages.give.message.1", new object[] { model.FirstUserName });
            }
            if (model.Count == 2)
            {
                return LocaleManager.Instance.GetText("popup.messages.give.message.2", new object[] { model.FirstUserName });
            }

            return LocaleManager.Instance.GetText("popup.messages.give.message.n", new object[] { model.FirstUserName, model.Count - 1 });
        }

        public string GetSendMessage(MessageModel model)
        {
            if (model.Count == 0)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // Same branching as GetAskMessage, but with the "ask" keys.
            if (model.Count == 1)
            {
                return LocaleManager.Instance.GetText("popup.messages.ask.message.1", new object[] { model.FirstUserName });
            }
            if (model.Count == 2)
            {
                return LocaleManager.Instance.GetText("popup.messages.ask.message.2", new object[] { model.FirstUserName });
            }

            return LocaleManager.Instance.GetText("popup.messages.ask.message.n", new object[] { model.FirstUserName, model.Count - 1 });
        }

        [UsedImplicitly]
        public void OnReceiveClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // The count passed to the command is read before DeleteMessages runs on the same list.
            GameSession.CommandProcessor.Execute(new ReceivedLivesCommand(messagesManager.ReceivedMessages.Count));
            messagesManager.DeleteMessages(GameSession.PlayerProgress.facebookID, messagesManager.ReceivedMessages);
            UIEventManager.OnEvent(new MailCountChangedEvent(messagesManager.GetInboxLen()));
            Close();
        }

        [UsedImplicitly]
        public void OnSendClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // One reply goes to each requester, addressed by sender id, before the requests are
            // deleted.
            messagesManager.SendMessages(
                GameSession.PlayerProgress.facebookID,
                (int)messagesManager.GetSendLivesMessageType(),
                "live#1",
                messagesManager.RequestedMessages.Select(m => m.SenderId).ToList());
            messagesManager.DeleteMessages(GameSession.PlayerProgress.facebookID, messagesManager.RequestedMessages);
            // The inbox length is read after the deletion, so listeners receive the reduced count.
            UIEventManager.OnEvent(new MailCountChangedEvent(messagesManager.GetInboxLen()));
            Close();
        }
    }
}
