/*
 * Inspector button that initializes the popup with null and 0, then builds its leaderboard from
 * the serialized Data, WinPlace and WinScore.
 */
using LoadableContent.TournamentsGD;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Welrafen.MCMU.UI.Tournaments
{
	public class TOLeaderboardPopupTest : MonoBehaviour
	{
		public TOLeaderboardPopup View;
		public LeaderBoardData Data;
		public int WinScore;
		public int WinPlace = -1;
		
		[Button]
		public void Test()
		{
			View.Initialize(null, 0);
			View.BuildLeaderboard(Data, WinPlace, WinScore);
		}
      
		[Button]
		public void Clear()
		{
			
		}
	}
}
