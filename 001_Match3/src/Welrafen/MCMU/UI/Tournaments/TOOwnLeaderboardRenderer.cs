/*
 * Shows the player's own leaderboard row, adding a name setter, an OnFBClickEvent hook and getters
 * for the score and place last passed to Initialize, which the popup's animations start from.
 */
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Welrafen.MCMU.UI.Tournaments
{
    using UnityEngine;

    public class TOOwnLeaderboardRenderer : TOLeaderBoardRenderer
    {
        [HideInInspector]
        public UnityEvent OnFBClickEvent;

        public void SetUserName(string userName)
        {
            _username.text = userName;
        }

        /// <summary>
        /// SetScore and SetPosition change only the labels, so this keeps returning the initial
        /// score.
        /// </summary>
        public int GetStartScore()
        {
            return _data.Score;
        }
        
        
        public int GetCurrentPlace()
        {
            return _data.Place;
        }
    }
    
}
