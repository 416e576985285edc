/*
 * Unity scroll rect whose dragging can be switched off at runtime. While IsDragEnabled is false,
 * OnDrag events are dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Core.Components
{
    public class ScrollRect : UnityEngine.UI.ScrollRect
    {
        public bool IsDragEnabled { get; set; } = true;

        public override void OnDrag(PointerEventData eventData)
        {
            if (IsDragEnabled)
            {
                base.OnDrag(eventData);
            }
        }
    }
}
