/*
 * Serializable avatar entries that pair an ID with a sprite, plus a ScriptableObject config that
 * looks an entry up by ID.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace UI.Profile.Avatar
{
    [Serializable]
    public class Avatar
    {
        public const string Facebook = "avatar_facebook";
        public const string Default = "avatar_default";

        public string AvatarID;
        public Sprite Sprite;
    }

    [Serializable]
    public class AvatarConfig : ScriptableObject
    {
        public List<Avatar> Avatars = new List<Avatar>();

        public Avatar GetAvatar(string id)
        {
            foreach (Avatar avatar in Avatars)
            {
                if (avatar.AvatarID.Equals(id))
                {
                    return avatar;
                }
            }

            // Unknown IDs fall back to a random entry. The int overload of Random.Range excludes
            // its upper bound, so the index picked lies between 0 and Count-2.
            return Avatars[UnityEngine.Random.Range(0, Avatars.Count - 1)];
        }
    }
}
