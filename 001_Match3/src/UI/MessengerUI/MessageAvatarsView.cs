/*
 * List view that binds each friend to an AvatarLoader item and loads the avatar from the friend's
 * id and avatar URI.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Welrafen.Managers.Social;

namespace UI.MessengerUI
{
    public class MessageAvatarsView : ListView<AvatarLoader>
    {
        public void Set(List<FBUser> fbUsers)
        {
            Set(fbUsers, (user,i,view)=>
            {
                view.LoadAvatarPicture(user.Id, user.GetAvatarUri());
            });
        }
    }
}
