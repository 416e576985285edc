/*
 * Keeps the player's message inbox and per-recipient send times in a MessageUserInfo and syncs
 * them with a messaging server through POST requests. LoadInbox and UpdateMessages replace the
 * whole local state with the server's JSON. VerifyInbox then drops duplicate sender/type messages
 * locally and asks the server to delete them, before the caller's callback and a mail count event
 * run. Inbox reads are filtered by what the current FSM state allows. ValidateFriendByMessageType
 * uses the recorded send times to allow one message per type and friend every 24 hours.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.Helpers.JSON;
using Welrafen.Managers.Social;
using Events.UIEvents;
using Managers;
using UnityEngine;
using Utils;

namespace Welrafen.MCMU.Managers.Messages
{
    public class MessageManager
    {
        /// <summary>
        /// Order matters: GetSendLivesMessageType returns the first type the current state allows,
        /// so the regular type is tried before the expedition one.
        /// </summary>
        private readonly List<MessageType> RECEIVE_MESSAGE_TYPES = 
            new List<MessageType> {MessageType.LIVE_RECEIVED_MESSAGE, MessageType.EXPEDITION_LIVE_RECEIVED_MESSAGE};
        
        private readonly List<MessageType> REQUEST_MESSAGE_TYPES = 
            new List<MessageType> {MessageType.LIVE_REQUEST_MESSAGE, MessageType.EXPEDITION_LIVE_REQUEST_MESSAGE};

        private MessageUserInfo _info;
        /// <summary>
        /// Cooldown per message type in seconds: 24 * 3600 = 86400, one day, for each of the four
        /// life types. ValidateFriendByMessageType accepts only types present here.
        /// </summary>
        private readonly Dictionary<MessageType, long> _periods;
        private readonly GameSession _gameSession;

        private const string DELIMITER = ",";  

        public MessageManager(GameSession gameSession)
        {
            _info = new MessageUserInfo();
            _periods = new Dictionary<MessageType, long>();
            _periods[MessageType.LIVE_RECEIVED_MESSAGE] = 24 * 3600;
            _periods[MessageType.LIVE_REQUEST_MESSAGE] = 24 * 3600;
            _periods[MessageType.EXPEDITION_LIVE_RECEIVED_MESSAGE] = 24 * 3600;
            _periods[MessageType.EXPEDITION_LIVE_REQUEST_MESSAGE] = 24 * 3600;
            _gameSession = gameSession;
        }

        public MessageType GetSendLivesMessageType()
        {
            return RECEIVE_MESSAGE_TYPES.First(a => _gameSession.FSM.State.IsMessageAllowed(a));
        }

        public MessageType GetAskLivesMessageType()
        {
            return REQUEST_MESSAGE_TYPES.First(a => _gameSession.FSM.State.IsMessageAllowed(a));
        }

        /// <summary>
        /// Null entries are excluded. Otherwise the message's numeric TypeId is cast to MessageType
        /// and checked against the current state.
        /// </summary>
        private bool IsMessageAllowedInCurrentState(MessageInfo message)
        {
            if (message == null)
            {
                return false;
            }
            return _gameSession.FSM.State.IsMessageAllowed((MessageType) message.TypeId);
        }

        private bool IsReceiveMessage(MessageType messageType)
        {
            return RECEIVE_MESSAGE_TYPES.Contains(messageType);
        }

        private bool IsRequestMessage(MessageType messageType)
        {
            return REQUEST_MESSAGE_TYPES.Contains(messageType);
        }

        /// <summary>
        /// Messages of types the current state disallows stay stored, but they are hidden here and
        /// from every count and property built on this.
        /// </summary>
        public List<MessageInfo> GetInbox()
        {
            return _info.Inbox.Where(IsMessageAllowedInCurrentState).ToList();
        }

        /// <summary>
        /// Splits the visible inbox into received lives and lives requests, using the two type
        /// lists above.
        /// </summary>
        public List<MessageInfo> ReceivedMessages => GetInbox().Where(m => IsReceiveMessage((MessageType) m.TypeId)).ToList();
        public List<MessageInfo> RequestedMessages => GetInbox().Where(m => IsRequestMessage((MessageType) m.TypeId)).ToList();

        /// <summary>
        /// Добавляет сообщение в локальную очередь.
        /// </summary>
        /// <param name="recipientId">id пользователя которому отправили сообщение</param>
        /// <param name="senderId">id пользователя который отправил сообщение</param>
        /// <param name="type">тип сообщения</param>
        public void Add(string recipientId, string senderId, MessageType type)
        {
            // Stored locally only; nothing is posted to the server here.
            _info.Inbox.Add(new MessageInfo(recipientId, senderId, (int) type, "", false));
            UIEventManager.OnEvent(new MailCountChangedEvent(GetInboxLen()));
        }

        public int GetInboxLen()
        {
            return GetInbox().Count;
        }

        /// <summary>
        /// Удаляет сообщения из локальной и серверной очереди.
        /// </summary>
        public void DeleteMessages(string userId, List<MessageInfo> messages)
        {
            // Without a user id nothing happens, not even the local removal.
            if (string.IsNullOrEmpty(userId))
                return;

            foreach (MessageInfo msg in messages)
            {
                _info.Inbox.Remove(msg);
            }

            // Ids are joined with commas, e.g. ids 4 and 9 become "4,9".
            var result = string.Join(DELIMITER, messages.Select(s => s.Id.ToString()).ToArray());

            var urlParams = new Dictionary<string, string>();
            urlParams.Add("method", "deleteMessages");
            urlParams.Add("id", userId);
            urlParams.Add("messagesIds", result);
            urlParams.AddMessageParamsToReqeust();

            messages.ForEach((m) =>
                {
                    if (_info.Inbox.Contains(m))
                    {
                        _info.Inbox.Remove(m);
                    }
                });

            // No callback is set, so the local removal stands whatever the server answers.
            GameServer.CreateURLRequest(urlParams, true)
                .SetUri(GameServer.Config.MessagingURL)
                .SendPost("DeleteMessages", false);
            UIEventManager.OnEvent(new MailCountChangedEvent(GetInboxLen()));
        }

        public void UpdateMessages(string userId, Action callback)
        {
            if (string.IsNullOrEmpty(userId))
                return;

            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("method", "getUpdate");
            urlParams.Add("id", userId);
            urlParams.Add("time", "0");
            urlParams.AddMessageParamsToReqeust();

            GameServer.CreateURLRequest(urlParams, true)
                .SetUri(GameServer.Config.MessagingURL)
                .SetSuccesCallback(
                    responce =>
                    {
                        // A response that is not a JSON object keeps the previous local state;
                        // deduplication, the callback and the count event still run.
                        if (JsonHelper.IsValidJsonObjectData(responce.ToString()))
                        {
                            this._info = JsonHelper.Deserialize<MessageUserInfo>(responce.ToString());
                        }

                        Debug.Log("messages got " + responce);
                        VerifyInbox(userId);
                        callback.InvokeSafe();
                        UIEventManager.OnEvent(new MailCountChangedEvent(GetInboxLen()));
                    })
                .SetErrorCallback(
                    error => { callback.InvokeSafe(); })
                .SendPost("UpdateMessages", false);
        }

        public void LoadInbox(string userId, Action callback = null)
        {
            // When the network is unreachable, this returns without invoking callback.
            if (!DeviceManager.IsNetworkReachable)
                return;

            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("method", "getState");
            urlParams.Add("id", userId);
            urlParams.AddMessageParamsToReqeust();

            GameServer.CreateURLRequest(urlParams, true)
                .SetUri(GameServer.Config.MessagingURL)
                .SetSuccesCallback(
                    responce =>
                    {
                        if (JsonHelper.IsValidJsonObjectData(responce.ToString()))
                        {
                            this._info = JsonHelper.Deserialize<MessageUserInfo>(responce.ToString());
                        }

                        Debug.Log("messages loaded " + responce);
                        VerifyInbox(userId);
                        callback.InvokeSafe();
                        UIEventManager.OnEvent(new MailCountChangedEvent(GetInboxLen()));
                    })
                .SetErrorCallback(
                    (error) =>
                    {
                        Debug.LogError(error);
                        callback.InvokeSafe();
                    })
                .SendPost("LoadMessageInbox", false);
        }

        /// <summary>
        /// Удаляем повторяющиеся сообщения в локальном списке с сервера и синхронизируем со списком на сервере.
        /// </summary>
        private void VerifyInbox(string userId)
        {
            if (string.IsNullOrEmpty(userId))
                return;

            var indexesRemove = new List<MessageInfo>();
            var messages = new List<string>();

            // Walks backwards so RemoveAt does not shift entries not yet visited. The first
            // occurrence met from the end is kept and earlier ones are removed. Example: [A:1,
            // B:1, A:1] keeps indexes 2 and 1 and removes index 0.
            for (int i = _info.Inbox.Count - 1; i >= 0; i--)
            {
                if (messages.Contains(_info.Inbox[i].SenderId + ":" + _info.Inbox[i].TypeId))
                {
                    indexesRemove.Add(_info.Inbox[i]);
                    _info.Inbox.RemoveAt(i);
                }
                else
                    messages.Add(_info.Inbox[i].SenderId + ":" + _info.Inbox[i].TypeId);
            }
            if (indexesRemove.Count > 0)
            {
                // These entries are already out of the inbox, so DeleteMessages mainly sends the
                // server delete and raises the count event.
                DeleteMessages(userId, indexesRemove);
            }
        }

        /// <summary>
        /// Records one local timestamp per recipient, sends a single request addressed to all of
        /// them, then saves the send times on the server in one more request.
        /// </summary>
        public void SendMessages(string userId, int type, string text, List<string> recipients)
        {
            if (string.IsNullOrEmpty(userId))
                return;

            string recipientsText = string.Join(DELIMITER, recipients.ToArray());

            List<MessageTimeInfo> msgs = new List<MessageTimeInfo>();
            foreach (string to in recipients)
            {
                msgs.Add(SetMessageTimeStamp(type, to));
            }

            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("method", "sendEqualMessages");
            urlParams.Add("id", userId);
            urlParams.Add("targetUsersIds", recipientsText);
            urlParams.Add("messageType", type.ToString());
            urlParams.Add("messageText", text);
            urlParams.AddMessageParamsToReqeust();

            GameServer.CreateURLRequest(urlParams, true)
                .SetUri(GameServer.Config.MessagingURL)
                .SendPost("SendEqualMessagesRequest");

            SaveLastEqualMessagesTimeOnServer(userId, msgs);
        }

        /// <summary>
        /// Appends a record stamped with the current Unix seconds. Older records for the same pair
        /// are kept, and GetLastMessageTime takes the largest.
        /// </summary>
        public MessageTimeInfo SetMessageTimeStamp(int typeId, string recipient)
        {
            var info = MessageTimeInfo.Create(typeId, recipient, TimeMachine.NowUnixSeconds());
            _info.LastSendMessageTimeInfos.Add(info);

            return info;
        }

        public void SendMessage(MessageInfo msg, bool postMessageToFriendServer = true, bool updateLastTime = true)
        {
            // The local timestamp is recorded even for LocalSaveOnly messages or when both flags
            // are false, so the cooldown applies in every case.
            MessageTimeInfo info = SetMessageTimeStamp(msg.TypeId, msg.RecipientId);

            if (postMessageToFriendServer && !msg.LocalSaveOnly)
            {
                Dictionary<string, string> urlParams = new Dictionary<string, string>();
                urlParams.Add("method", "sendMessage");
                urlParams.Add("id", msg.SenderId);
                urlParams.Add("targetUserId", msg.RecipientId);
                urlParams.Add("messageType", msg.TypeId.ToString());
                urlParams.Add("messageText", msg.Text);
                urlParams.AddMessageParamsToReqeust();

                var messageService = GameServer.Config.MessagingURL;

                GameServer.CreateURLRequest(urlParams, true)
                    .SetUri(messageService)
                    .SendPost("SendMessageReqeust");
            }

            if (updateLastTime && !msg.LocalSaveOnly)
            {
                SaveLastMessageTimeOnServer(msg.SenderId, info);
            }
        }

        private void SaveLastMessageTimeOnServer(string userId, MessageTimeInfo msg)
        {
            if (string.IsNullOrEmpty(userId))
                return;

            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("method", "saveLastMessageTime");
            urlParams.Add("id", userId);
            urlParams.Add("targetUserId", msg.RecipientId);
            urlParams.Add("messageType", msg.TypeId.ToString());
            urlParams.Add("time", msg.TimeSec.ToString());
            urlParams.AddMessageParamsToReqeust();

            GameServer.CreateURLRequest(urlParams, true)
                .SetUri(GameServer.Config.MessagingURL)
                .SendPost("SaveLastMessageTimeOnServer", false);
        }

        /// <summary>
        /// Expects at least one record, because the type and time sent for all recipients are taken
        /// from msgs[0].
        /// </summary>
        private void SaveLastEqualMessagesTimeOnServer(string userId, List<MessageTimeInfo> msgs)
        {
            if (string.IsNullOrEmpty(userId))
                return;

            string recipients = "";

            foreach (MessageTimeInfo msg in msgs)
            {
                if (recipients.Length > 0)
                {
                    recipients += DELIMITER;
                }

                recipients += msg.RecipientId;
            }

            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("method", "saveLastEqualMessagesTime");
            urlParams.Add("id", userId);
            urlParams.Add("targetUsersIds", recipients);
            urlParams.Add("messageType", msgs[0].TypeId.ToString());
            urlParams.Add("time", msgs[0].TimeSec.ToString());
            Debug.Log(urlParams["time"]);
            urlParams.AddMessageParamsToReqeust();

            GameServer.CreateURLRequest(urlParams, true)
                .SetUri(GameServer.Config.MessagingURL)
                .SendPost("SaveLastEqualMessagesTimeOnServer", false);
        }

        /// <summary>
        /// Возвращает максимальную дату отправки сообщения.
        /// </summary>
        /// <param name="type">тип сообщения</param>
        /// <param name="toUserId">пользователю</param>
        private long GetLastMessageTime(int type, string toUserId)
        {
            // Zero means no record was found; ValidateFriendByMessageType treats that as never
            // sent.
            long maxTime = 0;

            _info.LastSendMessageTimeInfos.ForEach(m =>
                {
                    if (m.TypeId == type && m.RecipientId == toUserId && maxTime < m.TimeSec)
                    {
                        maxTime = m.TimeSec;
                    }
                }
            );

            return maxTime;
        }

        /// <summary>
        /// Проверяет, прошёл ли период с последней отправки другу сообщения этого типа
        /// </summary>
        /// <param name="friend">друг</param>
        /// <param name="type">тип сообщения</param>
        /// <returns>true, если сообщение можно отправить</returns>
        public bool ValidateFriendByMessageType(FBUser friend, MessageType type)
        {
            var now = TimeMachine.NowUnixSeconds();
            var periodInSeconds = _periods[type];
            var lastMessageTime = GetLastMessageTime((int) type, friend.Id);

            // Example: a last send at 1000 with a period of 86400 allows sending once now exceeds
            // 87400; at exactly 87400 it is still refused.
            return lastMessageTime == 0 || lastMessageTime + periodInSeconds < now;
        }
    }
}
