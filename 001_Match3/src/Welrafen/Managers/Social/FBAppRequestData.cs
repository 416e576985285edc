/*
 * Parameter bag for a Facebook app request. It can only be built through Create, because the
 * constructor is private. Create fills the message, title, data, object id and action type and
 * starts an empty recipient list. Filters and excluded ids stay null until their setters run.
 * FacebookManager.AppRequest sends the object id and action type when OgType has a value, and
 * otherwise sends the filters and excluded ids.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Welrafen.Managers.Social
{
   
    public class FBAppRequestData
    {
        private string _message;
        private OGActionType? _ogType;
        private string _objectId;
        private List<string> _recipientIds;
        private string _data;
        private string _title;
        private List<object> _filters;
        private List<string> _excludeIds;
        
        FBAppRequestData(){}

        /// <summary>
        /// params copies the arguments into a new list, so a call with no arguments gives an empty
        /// list, not null.
        /// </summary>
        public void SetFilters(params object[] filters)
        {
            _filters = new List<object>(filters);
        }
        
        public void SetExcludeIDs(params string[] filters)
        {
            _excludeIds = new List<string>(filters);
        }

        /// <summary>
        /// Create starts this as an empty list, so callers can add ids without assigning one first.
        /// </summary>
        public List<string> RecipientIds
        {
            get => _recipientIds;
            set => _recipientIds = value;
        }
        
        public OGActionType? OgType => _ogType;

        public string ObjectId => _objectId;

        public string Message => _message;
        public string Title => _title;

        public string Data => _data;
        
        public List<object> Filters => _filters;
        public List<string> ExcludeIds => _excludeIds;
        
        public static FBAppRequestData Create(string msg, string title = "", string data = "", OGActionType? type = null, string objId="")
        {
            return new FBAppRequestData
            {
                _message = msg,
                _title = title,
                _recipientIds = new List<string>(),
                _data = data,
                _objectId = objId,
                _ogType = type
            };
        }
    }
}
