/*
 * Serializable list of story states. Add refuses an id that already has an active entry, and when
 * it accepts one it raises OfferSpawnedEvent so the offer text can be shown. The list is private
 * and is reached only through GetList, which also serves as the base class's list.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Core;
using LoadableContent.TournamentsGD;
using UnityEngine;

[Serializable]
public class StoriesState: LCState<StoryStateData>
{
    private List<StoryStateData> Stories;

    public StoriesState()
    {
        Stories = new List<StoryStateData>();
    }
    
    public void Add(StoryStateData storyState)
    {
        // An inactive entry with the same id does not block the add.
        if (GetList().Any(o => o.Id == storyState.Id && o.IsActive()))
        {
            Debug.LogError("Invalid situation: multiple add StoryState: " + storyState.Id);
            return;
        }
        GetList().Add(storyState);
        Events.UIEvents.UIEventManager.OnEvent(new OfferSpawnedEvent(storyState.Id));
    }

    public override List<StoryStateData> GetList()
    {
        return Stories;
    }
}
