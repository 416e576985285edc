/*
 * Odin inspector buttons for trying a friend list window in the editor: one initializes the
 * assigned FBFriendsUIBase with a serialized user list, the other clears it.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.AskUI
{
    public class FBFriendsUIBaseTest : MonoBehaviour
    {
        public List<FBUserModel> FBUsers;
        public FBFriendsUIBase View;
        
        [Button]
        public void Test()
        {
            View.Initialize(FBUsers);
        }
        
        
        [Button]
        public void Clear()
        {
            View.Clear();
        }
    }
}
