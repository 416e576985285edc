/*
 * Wraps the friends list that JsonUtility fills from the Graph API response, whose top-level data
 * array maps onto the data field. All, GetFriend and enumeration all read that one list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Welrafen.Managers.Social
{
    /// <summary>
    /// Обертка коллекции пользователей
    /// </summary>
    [Serializable]
    public class FBFriendsCollection : IEnumerable, ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<FBUser> data;

        /// <summary>
        /// Получить всех пользователей
        /// </summary>
        public List<FBUser> All => data;
        
        /// <summary>
        /// Получение профиля пользователя по id 
        /// </summary>
        public FBUser GetFriend(string fbId)
        {
            // Returns null when no friend has that id, because List.Find gives the default value
            // when nothing matches.
            return data.Find(f => f.Id == fbId);
        }
        
        public IEnumerator GetEnumerator()
        {
            foreach (var item in data)
            {
                yield return item;
            }
        }

        public void OnBeforeSerialize()
        {
            
        }

        public void OnAfterDeserialize()
        {
            // Replaces data with a new List copied from the deserialized contents.
            data = data.AsReadOnly().ToList();
        }
    }
}
