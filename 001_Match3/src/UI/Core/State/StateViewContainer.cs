/*
 * Holds the list of state names and the current state, and forwards each valid state change to
 * every StateViewBase below it. OnValidate (inspector button or Unity hook) re-collects child
 * views, including inactive ones. It then gives each view its own copy of States and re-applies
 * the current state.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Core.State
{
    public class StateViewContainer : MonoBehaviour
    {
        public List<string> States = new List<string>();

        [SerializeField] private List<StateViewBase> _views = new List<StateViewBase>();

        [ValueDropdown(nameof(States))]
        [SerializeField]
        private string _state = string.Empty;

        /// <summary>
        /// The setter stores any value, but views are notified only when it is in States. For
        /// example, setting "Hidden" while States is {"Open","Closed"} changes _state but leaves
        /// every view as it was.
        /// </summary>
        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;

                if (States.Contains(_state) == false)
                {
                    return;
                }

                foreach (var view in _views)
                {
                    view.OnStateChange(_state);
                }
            }
        }

        [Button(Name = "Validate")]
        [HideInPlayMode]
        public void OnValidate()
        {
            // The list overload refills _views with all child views, including inactive ones.
            GetComponentsInChildren<StateViewBase>(true, _views);

            foreach (var view in _views)
            {
                view.SetStates(new List<string>(States));
            }

            // Going through the property re-applies the stored state to the freshly prepared
            // views.
            State = _state;
        }
    }
}
