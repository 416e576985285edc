/*
 * Events that show the world-screen selector at a position, or hide it.
 */
using UnityEngine;

namespace Events.UIEvents.Town
{
    public class ShowSelectorEvent : UIEventBase
    {
        public Vector2 Position { get; }

        public ShowSelectorEvent(Vector2 position)
        {
            Position = position;
        }
    }
    public class HideSelectorEvent : UIEventBase
    {
    }
}
