/*
 * Serializable wrapper that holds one FBUser for the friend list view.
 */
using Welrafen.Managers.Social;

namespace UI.AskUI
{
    [System.Serializable]
    public class FBUserModel
    {
        public FBUserModel(FBUser user)
        {
            FbUserId = user;
        }

        public FBUser FbUserId;
    }

}
