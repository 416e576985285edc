using UnityEngine;

namespace Events.UIEvents.Town
{
    public class ShowWorldDialogueEvent : UIEventBase
    {
        public Vector2 Position { get; }
        /// <summary>
        /// Key and Position are fixed at construction.
        /// </summary>
        public string Key { get; }

        public ShowWorldDialogueEvent(Vector2 position, string key)
        {
            Position = position;
            Key = key;
        }
    }
}
