/*
 * Swaps the onClick event of a Button according to the container state. The first Element whose
 * IncludeStates holds the state supplies the event, and DefaultOnClick is used otherwise. Each
 * Element keeps a state list for its inspector dropdown.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Core.State
{
    public class StateViewButton : StateViewBase
    {
        [System.Serializable]
        public class Element
        {
            public List<string> States { get; set; }
            [ValueDropdown(nameof(States), IsUniqueList = true)]
            public List<string> IncludeStates = new List<string>();
            public Button.ButtonClickedEvent OnClick = new Button.ButtonClickedEvent();
        }

        public Button Target;

        [ListDrawerSettings(CustomAddFunction = "AddElement", Expanded = true)]
        public List<Element> Elements = new List<Element>();
        public Button.ButtonClickedEvent DefaultOnClick = new Button.ButtonClickedEvent();

        private List<string> _states;


        /// <summary>
        /// Custom add function for the inspector list. Re-running SetStates with the stored list
        /// gives the new element its States, so its dropdown has entries; before the container has
        /// called SetStates, the element gets none.
        /// </summary>
        public void AddElement()
        {
            Elements.Add(new Element());
            if (_states != null)
            {
                SetStates(_states);
            }
        }

        /// <summary>
        /// Fills Target from the same GameObject when it is not assigned.
        /// </summary>
        private void OnValidate()
        {
            if (Target == null)
            {
                Target = GetComponent<Button>();
            }
        }

        /// <summary>
        /// Assigns the whole event object rather than adding listeners, so Target.onClick becomes a
        /// different UnityEvent on each change. Element order decides overlaps: if two elements
        /// both list "Open", only the first one's event is used.
        /// </summary>
        public override void OnStateChange(string state)
        {
            if (Target == null)
                return;

            foreach (var element in Elements)
            {
                if (element.IncludeStates.Contains(state))
                {
                    Target.onClick = element.OnClick;
                    return;
                }
            }

            Target.onClick = DefaultOnClick;
        }

        /// <summary>
        /// Existing lists are cleared and refilled in place. Elements without a list get their own
        /// copy, so later changes to one element's list never reach the caller's list.
        /// </summary>
        public override void SetStates(List<string> states)
        {
            _states = states;

            foreach (var element in Elements)
            {
                if (element.States != null)
                {
                    element.States.Clear();
                    element.States.AddRange(states);

                    continue;
                }
                element.States = new List<string>(states);
            }
        }
    }
}
