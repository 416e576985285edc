/*
 * Shows a user's avatar either as a built-in sprite looked up in AvatarConfig or as a remote
 * picture fetched through AvatarLoader. The object overload sends list-view models to the FBUser
 * or string overload, and both end in the string overload, which picks the mode from the URL. The
 * loader object and the sprite objects are switched against each other, and the "avatar_default"
 * sprite is shown for an empty URL.
 */
using System;
using Weldavo.Core.Data.Mapping;
using Welrafen.Managers.Social;
using UI.Profile.Avatar;
using UnityEngine;
using UnityEngine.AddressableAssets.Components;
using UnityEngine.UI;
using Utils;

namespace UI.Common.Avatars
{
    public class AvatarBehaviour : MonoBehaviour, IListViewComponent
    {
        public object AssetKey { get; set; }
        
        public AvatarConfig AvatarConfig;
        public AvatarLoader AvatarLoader;
        public Image AvatarSprite;
        public GameObject AvatarSpriteGO;

        public void Initialize(string photoURL)
        {
            if (!string.IsNullOrEmpty(photoURL))
            {
                if (photoURL.StartsWith("image://"))
                {
                    AvatarLoader.gameObject.SetActive(false);
                    SetAvatarSpriteState(true);
                    AvatarSprite.sprite = AvatarConfig.GetAvatar(CommonUtils.Split(photoURL, "://")[1]).Sprite;
                }
                else
                {
                    // Any other non-empty URL is loaded remotely, with the sprite hidden and the
                    // loader object shown while it runs.
                    SetAvatarSpriteState(false);
                    AvatarLoader.gameObject.SetActive(true);
                    // The callback passed as the last argument swaps the loader back out and shows
                    // the default avatar sprite; nothing else in this branch assigns the sprite.
                    AvatarLoader.LoadAvatarPicture(null, photoURL, false, null, () =>
                    {
                        AvatarLoader.gameObject.SetActive(false);
                        SetAvatarSpriteState(true);
                        AvatarSprite.sprite = AvatarConfig.GetAvatar("avatar_default").Sprite; 
                    });
                }
            }
            else
            {
                AvatarLoader.gameObject.SetActive(false);
                SetAvatarSpriteState(true);
                AvatarSprite.sprite = AvatarConfig.GetAvatar("avatar_default").Sprite;
            }
        }
        
        public void Initialize(object model)
        {
            switch (model)
            {
                case FBUser user:
                {
                    Initialize(user);
                } break;
                
                case string photoURL:
                {
                    Initialize(photoURL);
                } break;

                default:
                {
                    // Any other model, null included, falls to this case, because null matches
                    // neither type pattern.
                    throw new NullReferenceException();
                }
            }
        }

        public void Initialize(FBUser model)
        {
            Initialize(model.GetAvatarUri());
        }
        
        /// <summary>
        /// AvatarSpriteGO is optional and skipped when unassigned; the object of AvatarSprite is
        /// always toggled.
        /// </summary>
        private void SetAvatarSpriteState(bool state)
        {
            AvatarSprite.gameObject.SetActive(state);
            if(AvatarSpriteGO != null) AvatarSpriteGO.SetActive(state);
        }
    }
}
