/*
 * Abstract base for views driven by StateViewContainer. SetStates hands over the container's state
 * names, and OnStateChange applies one of them to the view.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace UI.Core.State
{
    public abstract class StateViewBase : MonoBehaviour
    {
        public abstract void SetStates(List<string> states);
        public abstract void OnStateChange(string state);

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor. The parent
        /// container then re-collects its views and pushes its states to this one.
        /// </summary>
        protected virtual void Reset()
        {
            CallParentValidate();
        }

        [HideInPlayMode]
        [Button]
        private void CallParentValidate()
        {
            var container = GetComponentInParent<StateViewContainer>();
            if (container == null)
                return;
            container.OnValidate();
        }
    }
}
