/*
 * Debug buttons that call FacebookManager to initialize, load the user profile and load friends.
 * The two load calls log their success flag, and the initialize callback ignores its result.
 */
using Welrafen.Managers.Social;
using UnityEngine;

namespace UI.Common.DebugMenu
{
	class FacebookDebugPanel: DebugMenuPanel
	{
		[UIAction]
		public void FbInit()
		{
			FacebookManager.Instance.Initialize(Callback);
		}

		[UIAction]
		public void FBLoadProfile()
		{
			FacebookManager.Instance.LoadUserProfile((bool b) => Debug.LogFormat("FBLoadProfile {0}", b));
		}

		[UIAction]
		public void FBLoadFriends()
		{
			FacebookManager.Instance.LoadUserFriends((bool b) => Debug.LogFormat("FBLoadFriends {0}", b));
		}

		private void Callback(bool obj)
		{
		}
	}
}
