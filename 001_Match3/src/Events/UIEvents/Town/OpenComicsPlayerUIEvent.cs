using System;

namespace Events.UIEvents.Town
{
    public class OpenComicsPlayerUIEvent : UIEventBase
    {
        public readonly int WorldIndex;
        public readonly string ViewPrefab;
        public readonly Action<int> Skipped;
        public readonly Action Complete;

        public OpenComicsPlayerUIEvent(int worldIndex, string viewPrefab, Action<int> skipped, Action complete)
        {
            WorldIndex = worldIndex;
            ViewPrefab = viewPrefab;
            Skipped = skipped;
            Complete = complete;
        }
    }
}
