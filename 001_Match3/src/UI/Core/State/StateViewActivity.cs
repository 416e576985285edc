/*
 * Shows or hides its own GameObject when the owning StateViewContainer changes state. It is active
 * for any state listed in IncludeStates, and otherwise falls back to DefaultState.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Core.State
{
    public class StateViewActivity : StateViewBase
    {
        [ValueDropdown(nameof(States),IsUniqueList = true)]
        public List<string> IncludeStates;

        public bool DefaultState = false;
        /// <summary>
        /// Filled by SetStates from the container; here it only feeds the inspector dropdown for
        /// IncludeStates.
        /// </summary>
        public List<string> States { get; set; }

        public override void OnStateChange(string state)
        {
            if (IncludeStates.Contains(state))
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(DefaultState);
            }
        }

        public override void SetStates(List<string> states)
        {
            States = states;
        }
    }
}
