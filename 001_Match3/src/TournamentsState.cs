/*
 * Serializable tournament state. It holds the list of tournament entries, with the same
 * active-duplicate guard and OfferSpawnedEvent as the other state lists. It also records which
 * tournament types have shown their initial dialog. That record may be null after loading, so the
 * readers treat null as empty and the setter creates the list. Migrate moves the obsolete single
 * flag into this list.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Core;
using LoadableContent.TournamentsGD;
using UnityEngine;

[Serializable]
public class TournamentsState : LCState<TOStateData>
{
    public List<TournamentTypes> ShowedInitialDialogs;
    
    [Obsolete]
    public bool InitialDialogueState = false;

    public readonly List<TOStateData> Tournaments;

    public TournamentsState()
    {
        Tournaments = new List<TOStateData>();
    }

    public void AddTO(TOStateData offerState)
    {
        if (Tournaments.Any(o => o.Id == offerState.Id && o.IsActive()))
        {
            Debug.LogError("Invalid situation: multiple add offerState: " + offerState.Id);
            return;
        }

        Tournaments.Add(offerState);
        Events.UIEvents.UIEventManager.OnEvent(new OfferSpawnedEvent(offerState.Id));
    }

    public bool IsInitialDialogShowed(TournamentTypes type)
    {
        // A null list counts as no dialogs shown.
        return ShowedInitialDialogs != null && ShowedInitialDialogs.Contains(type);
    }

    public void SetInitialDialogShowed(TournamentTypes type, bool isShowed)
    {
        if (ShowedInitialDialogs == null)
        {
            ShowedInitialDialogs = new List<TournamentTypes>();
        }
        
        if (!isShowed)
        {
            // Removes every copy of the type. The Contains check below keeps each type at most
            // once when adding.
            ShowedInitialDialogs.RemoveAll(a => a == type);
            return;
        }

        if (!ShowedInitialDialogs.Contains(type))
        {
            ShowedInitialDialogs.Add(type);
        }
    }

    /// <summary>
    /// When the old flag is set, records the Bonuses type as shown. It does not clear the old flag,
    /// so running it again adds nothing new.
    /// </summary>
    public void Migrate()
    {
        if (InitialDialogueState)
        {
            SetInitialDialogShowed(TournamentTypes.Bonuses, true);
        }
    }

    public override List<TOStateData> GetList()
    {
        return Tournaments;
    }
}
