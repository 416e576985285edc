/*
 * UI event that carries, in Count, how many extra turns were bought.
 */
using UnityEngine;

namespace Events.UIEvents.Match3
{
    public class ExtraTurnsBoughtEvent : UIEventBase
    {
        public readonly int Count;

        public ExtraTurnsBoughtEvent(int count)
        {
            Count = count;
        }
    }
}
