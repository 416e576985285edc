/*
 * Expedition popup that summarizes pending life messages: lives received from friends and lives
 * friends have requested. Initialize builds a MessengerModel by resolving each message's sender in
 * the friends list, deletes messages whose sender is not found, then sizes the panel and fills the
 * receive and send views. Each button acts on all messages of its kind: it claims the received
 * lives or sends lives to every requester, deletes those messages, publishes the new inbox count
 * and closes. messagesManager is set in Initialize, which must run before either button is
 * clicked.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.Managers.Messages;
using Welrafen.Managers.Social;
using Events.UIEvents;
using LoadableContent.Expeditions;
using UI.Core.Popup;
using UnityEngine;

namespace UI.MessengerUI
{
    public class ExpeditionsMessengerUI : ExpeditionsPopup
    {
        public ExpeditionMessageView ReceiveView;
        public ExpeditionMessageView SendView;
        public float SingleHeight;
        public float DoubleHeight;
        public RectTransform RootRect;
        private MessageManager messagesManager;
        
        public void Initialize(ExpeditionModel expeditionModel)
        {
            base.Initialize(expeditionModel);
            
            messagesManager = GameSession.MessageManager;
            
            CreateModelAndInitialize();
        }

        private void CreateModelAndInitialize()
        {
            MessengerModel messengerModel = new MessengerModel();
            
            // Messages from senders not found among the friends are collected here and deleted in
            // one call after both loops, so the lists are not changed while they are being
            // enumerated.
            List<MessageInfo> messagesForDelete = new List<MessageInfo>();
            
            foreach (MessageInfo messageInfo in messagesManager.ReceivedMessages)
            {
                FBUser fbUser = FacebookManager.Instance.Friends.GetFriend(messageInfo.SenderId);

                if (fbUser == null)
                {
                    messagesForDelete.Add(messageInfo);
                    continue;
                }
                
                messengerModel.ReceiveLives.Add(fbUser);
            }
            
            foreach (MessageInfo messageInfo in messagesManager.RequestedMessages)
            {
                FBUser fbUser = FacebookManager.Instance.Friends.GetFriend(messageInfo.SenderId);

                if (fbUser == null)
                {
                    messagesForDelete.Add(messageInfo);
                    continue;
                }
                
                messengerModel.SendLives.Add(fbUser);
            }
            
            // After this deletion, ReceivedMessages and RequestedMessages as used by the buttons
            // hold only messages from known friends.
            messagesManager.DeleteMessages(GameSession.PlayerProgress.facebookID, messagesForDelete);

            Initialize(messengerModel);
        }

        public void Initialize(MessengerModel model)
        {
            SetSize(model);
            SetReceiveMessage(model.ReceiveLives);
            SetSendMessage(model.SendLives);
        }

        private void SetSize(MessengerModel model)
        {
            var count = 0;
            // Counts the non-empty sections, from 0 to 2; SetSize uses DoubleHeight only when both
            // are present, so 0 or 1 give SingleHeight.
            count += model.ReceiveLives.IsNullOrEmpty() ? 0 : 1;
            count += model.SendLives.IsNullOrEmpty() ? 0 : 1;

            SetSize(count);
        }

        public void SetReceiveMessage(MessageModel model)
        {
            // An empty section is hidden before any text is built, because GetAskMessage and
            // GetSendMessage throw on a count of 0.
            if (model.IsNullOrEmpty())
            {
                ReceiveView.gameObject.SetActive(false);
                return;
            }

            ReceiveView.gameObject.SetActive(true);
            // The generated text overwrites whatever Message the model held.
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
            RootRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size > 1 ? DoubleHeight : SingleHeight);
        }

        /// <summary>
        /// Builds the received-section text from the popup.messages.give keys; the send section
        /// uses GetSendMessage with the popup.messages.ask keys.
        /// </summary>
        public string GetAskMessage(MessageModel model)
        {
            switch (model.Count)
            {
                // Callers guard against a count of 0 with IsNullOrEmpty, so this case is only
                // reached by direct calls.
                case 0: throw new ArgumentOutOfRangeException();
                case 1: return LocaleManager.Instance.GetText("popup.messages.give.message.1", model.FirstUserName);
                case 2: return LocaleManager.Instance.GetText("popup.messages.give.message.2", model.FirstUserName);
                // For three or more friends, the first name and the number of others are passed; a
                // Count of 4 gives the name and 3.
                default: return LocaleManager.Instance.GetText("popup.messages.give.message.n", model.FirstUserName, model.Count - 1);
            }
        }
        
        public string GetSendMessage(MessageModel model)
        {
            switch (model.Count)
            {
                case 0: throw new ArgumentOutOfRangeException();
                case 1: return LocaleManager.Instance.GetText("popup.messages.ask.message.1", model.FirstUserName);
                case 2: return LocaleManager.Instance.GetText("popup.messages.ask.message.2", model.FirstUserName);
                default: return LocaleManager.Instance.GetText("popup.messages.ask.message.n", model.FirstUserName, model.Count - 1);
            }
        }

        public void OnReceiveClick()
        {
            PlayButtonSound();

            // The command gets the number of received messages, taken before those messages are
            // deleted.
            GameSession.CommandProcessor.Execute(new ReceivedLivesCommand(messagesManager.ReceivedMessages.Count));
            
            messagesManager.DeleteMessages(GameSession.PlayerProgress.facebookID, messagesManager.ReceivedMessages);
            // The inbox count is read after the deletion, so listeners get the reduced number.
            UIEventManager.OnEvent(new MailCountChangedEvent(messagesManager.GetInboxLen()));
            
            Close();
        }

        public void OnSendClick()
        {
            PlayButtonSound();
            
            // Replies with lives to the sender of every requested message, then deletes the
            // requests.
            messagesManager.SendMessages(GameSession.PlayerProgress.facebookID,
                (int)messagesManager.GetSendLivesMessageType(), "live#1",
                messagesManager.RequestedMessages.Select(m => m.SenderId).ToList());
            messagesManager.DeleteMessages(GameSession.PlayerProgress.facebookID, messagesManager.RequestedMessages);
            UIEventManager.OnEvent(new MailCountChangedEvent(messagesManager.GetInboxLen()));
            
            Close();
        }
    }
}
