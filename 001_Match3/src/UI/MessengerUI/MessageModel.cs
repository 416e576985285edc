/*
 * Recipients of one message, held either as FBUser objects or as raw id strings, together with the
 * message text.
 */
using System.Collections.Generic;
using System.Linq;
using Welrafen.Managers.Social;

namespace UI.MessengerUI
{
    [System.Serializable]
    public class MessageModel
    {
        public List<string> friendIds = new List<string>();
        public List<FBUser> FbUsers = new List<FBUser>();
        public string Message;

    
        public void Add(string id)
        {
            friendIds.Add(id);
        }

        public void Add(FBUser user)
        {
            FbUsers.Add(user);
        }
        
        /// <summary>
        /// FbUsers take priority over ids: with 0 users and 2 ids, Count is 2 and FirstUserName is
        /// the first id.
        /// </summary>
        public int Count => FbUsers.Count > 0 ? FbUsers.Count : friendIds.Count;
        
        public bool IsNullOrEmpty()
        {
            return FbUsers.Count == 0 && friendIds.Count == 0;
        }
        
        /// <summary>
        /// On an empty model, First() throws, so check IsNullOrEmpty first.
        /// </summary>
        public string FirstUserName => FbUsers.Count > 0 ? FbUsers.First().GetFullName() : friendIds.First();
    }
}
