/*
 * Debug menu UI for the town screen. Initialize always passes the session to the view, but
 * initializes the view only when the session exists, and always ends with every panel hidden.
 * GetRewardType looks up the player's leaderboard place in a tournament model and returns the
 * matching reward id, or NONE when that place has no reward.
 */
using Welrafen.MCMU.Managers.ServerManager;
using DG.Tweening;
using Events;
using Events.UIEvents;
using LoadableContent.Core;
using LoadableContent.TournamentsGD;
using UI;
using UI.Common.DebugMenu;
using UI.Common.Widgets.OfferScrollitemView;
using UI.Widgets.OfferScrollItemView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// CHEAT ui посове "городу"
/// </summary>
public class TownCheatUI : UiBase, IAlwaysVisibleUI
{
    public DebugMenuView View;
    
    public void Initialize()
    {
        View.SetGameSession(GameSession);
        
        if (GameSession != null)
        {
            View.Initialize();
        }
        
        View.HideAll();
    }

    private void OnGUI()
    {
       
    }

    private TournamentRewardTypes GetRewardType(TOModel model)
    {
        int place = model.GetMyPlaceInLeaderBoard();
        var reward = model.GetRewardByPlace(place);
        if (reward == null)
        {
            return TournamentRewardTypes.NONE;
        }
        return reward.Id;
    }
}
