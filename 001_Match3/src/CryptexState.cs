/*
 * Serializable list of per-id cryptex state entries, plus a tutorial-completed flag. Add refuses
 * an id that already has an active entry. When it accepts an entry, it raises OfferSpawnedEvent.
 * Get does a linear lookup by id, and GetList exposes the same list to the base class.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using JetBrains.Annotations;
using LoadableContent.Core;
using LoadableContent.TournamentsGD;
using UnityEngine;

[Serializable]
public class CryptexState : LCState<CryptexStateData>
{
    public List<CryptexStateData> States;
    public bool TutorialCompleteState;

    public CryptexState()
    {
        States = new List<CryptexStateData>();
    }

    /// <summary>
    /// Returns the first entry in list order whose Id matches, or null if there is none. Inactive
    /// entries with the same id may also be in the list.
    /// </summary>
    [CanBeNull]
    public CryptexStateData Get(string id)
    {
        foreach (var v in States)
        {
            if (v.Id == id)
            {
                return v;
            }
        }

        return null;
    }

    public void Add(CryptexStateData state)
    {
        // Only an active entry with the same id blocks the add. An inactive entry with that id
        // does not block it, so the new state is appended next to it.
        if (States.Any(o => o.Id == state.Id && o.IsActive()))
        {
            Debug.LogError("Invalid situation: multiple add state: " + state.Id);
            return;
        }

        States.Add(state);
        Events.UIEvents.UIEventManager.OnEvent(new OfferSpawnedEvent(state.Id));
    }

    public override List<CryptexStateData> GetList()
    {
        return States;
    }

    /// <summary>
    /// Debug helper. It clears the tutorial flag and resets every stored entry, but keeps them all
    /// in the list.
    /// </summary>
    public void DBG_Reset()
    {
        TutorialCompleteState = false;
        foreach (var v in States)
        {
            v.DBG_Reset();
        }
    }
}
