/*
 * Holds the saved state of all stories in one list, which GetList hands to the shared
 * content-state base.
 */
using LoadableContent.Core;
using System;
using System.Collections.Generic;

namespace LoadableContent.Story.PlayerProgress
{
    [Serializable]
    public class StoriesState : LCState<StoryStateData>
    {
        List<StoryStateData> Stories;

        public StoriesState() : base()
        {
            Stories = new List<StoryStateData>();
        }

        public override List<StoryStateData> GetList()
        {
            return Stories;
        }
    }
}
