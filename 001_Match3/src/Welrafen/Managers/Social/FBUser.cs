/*
 * Facebook user profile filled by JsonUtility, whose private field names match the Graph API keys
 * id, first_name, last_name and installed. The name getters cap each name at 50 characters and
 * trim the stored field on first read. The avatar address is built by putting the id into a fixed
 * picture template.
 */
using System;
using UnityEngine;

namespace Welrafen.Managers.Social
{
    [Serializable]
    public class FBUser
    {
        /// <summary>
        /// The {0} slot takes the user id, and the template asks for a 128 by 128 square picture.
        /// </summary>
        private const string FBPictureUrlTemplate = "http://graph.facebook.com/{0}/picture?width=128&height=128&type=square";

        [SerializeField] 
        private bool installed;
        
        [SerializeField] 
        private string id;
        
        [SerializeField] 
        private string first_name;

        [SerializeField] 
        private string last_name;

        /// <summary>
        /// Id пользователя
        /// </summary>
        public string Id => id;

        /// <summary>
        /// Полное имя 
        /// </summary>
        public string GetFullName()
        {
            // Joins the names with one space. A null part becomes empty, so a user with only a
            // first name gives that name plus a trailing space.
            return FirstName + " " + Lastname;
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string FirstName
        {
            get
            {
                // Example: a 60-character name is cut to its first 50 characters and saved back,
                // so later reads skip the Substring.
                if (first_name != null && first_name.Length > 50)
                {
                    first_name = first_name.Substring(0, 50);
                }

                return first_name;
            }
        }

        /// <summary>
        /// Фамилия
        /// </summary>
        public string Lastname
        {
            get
            {
                if (last_name != null && last_name.Length > 50)
                {
                    last_name = last_name.Substring(0, 50);
                }

                return last_name;
            }
        }

        /// <summary>
        /// Установлено ли приложение на устройстве пользователя
        ///  true - установлено
        ///  false - нет 
        /// </summary>
        public bool Installed => installed;
        
        /// <summary>
        /// Получить аватар пользователя
        /// </summary>
        public string GetAvatarUri()
        {
            // The id is inserted as stored. If id is null, string.Format leaves that slot empty.
            return string.Format(FBPictureUrlTemplate, id);
        }
    }
}
