/*
 * Gives UiBase panels a visual pivot transform that falls back to the panel's own transform when
 * none is assigned.
 */
using UnityEngine;

namespace UI.Widgets
{
    public abstract class WidgetPanel : UiBase
    {
        [SerializeField] private Transform _visualPivot;
        
        public Transform GetVisualPivot()
        {
            if (!_visualPivot)
            {
                return this.transform;
            }

            return _visualPivot;
        }
    }
}
