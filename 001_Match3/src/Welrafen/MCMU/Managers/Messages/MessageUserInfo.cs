/*
 * JSON-mapped records of a user's messages. It holds an inbox of MessageInfo and a list of
 * MessageTimeInfo, each pairing a message type and recipient with a time value. Private fields
 * carry short JSON keys through JsonProperty and are exposed read-only, except MessageInfo.Id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welrafen.MCMU.Managers.Messages
{
    public class MessageUserInfo
    {
        [JsonProperty("id")]
        private string _id;

        [JsonProperty("inbox")]
        List<MessageInfo> _inbox;

        [JsonProperty("sent")]
        List<MessageTimeInfo> _lastSendMessageTimeInfos;

        /// <summary>
        /// A missing or null list is replaced with an empty one and stored, so items added through
        /// this getter stay on the object and are serialized with it.
        /// </summary>
        public List<MessageInfo> Inbox
        {
            get
            {
                _inbox = _inbox ?? new List<MessageInfo>();
                return _inbox;
            }
        }

        /// <summary>
        /// Same lazy fill as Inbox, for the sent records stored under the "sent" key.
        /// </summary>
        public List<MessageTimeInfo> LastSendMessageTimeInfos
        {
            get
            {
                _lastSendMessageTimeInfos = _lastSendMessageTimeInfos ?? new List<MessageTimeInfo>();
                return _lastSendMessageTimeInfos;
            }
        }

        public string Id => _id;
    }

    public class MessageTimeInfo
    {
        [JsonProperty("type")]
        int _typeId;

        [JsonProperty("to")]
        string _recipientId;

        [JsonProperty("sec")]
        long _timeSec;

        public string RecipientId => _recipientId;
        public int TypeId => _typeId;
        public long TimeSec => _timeSec;

        /// <summary>
        /// The fields are private with no setters, so this factory is how code builds a record; the
        /// timestamp lands under the key "sec".
        /// </summary>
        public static MessageTimeInfo Create(int typeId, string recipient, long timestamp)
        {
            return new MessageTimeInfo()
            {
                _typeId = typeId, _recipientId = recipient, _timeSec = timestamp,
            };
        }
    }

    public class MessageInfo
    {
        [JsonProperty("id")]
        int _id;

        [JsonProperty("toUserId")]
        string _recipientId;

        [JsonProperty("from")]
        string _senderId;

        [JsonProperty("type")]
        int _typeId;

        [JsonProperty("text")]
        string _text;

        [JsonProperty("localSaveOnly")]
        bool _localSaveOnly;

        /// <summary>
        /// All parameters are optional; a message built without a type keeps -1, and the text and
        /// both IDs default to empty strings.
        /// </summary>
        public MessageInfo(string recipientId = "", string senderId = "", int type = -1, string text = "",
            bool localSaveOnly = false)
        {
            _recipientId = recipientId;
            _senderId = senderId;
            _typeId = type;
            _text = text;
            _localSaveOnly = localSaveOnly;
        }

        public int TypeId => _typeId;

        public string Text => _text;

        public string SenderId => _senderId;

        public string RecipientId => _recipientId;

        /// <summary>
        /// The only settable value; the constructor never assigns it, so it stays 0 until set.
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            set { _id = value; }
        }

        public bool LocalSaveOnly => _localSaveOnly;
    }
}
