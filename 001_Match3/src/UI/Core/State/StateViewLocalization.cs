/*
 * Switches the localization key of a LocalizedTextModule with the container state. The first
 * Element listing the state supplies its Key, and DefaultKey is used when none matches. Each
 * Element carries the state list that drives its inspector dropdown, and AddElement keeps new
 * elements in step with the container.
 */
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Text;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Core.State
{
    public class StateViewLocalization : StateViewBase
    {
        [System.Serializable]
        public class Element
        {
            public List<string> States { get; set; }
            [ValueDropdown(nameof(States),IsUniqueList = true)]
            public List<string> IncludeStates = new List<string>();
            public string Key = string.Empty;
        }

        public LocalizedTextModule Target;

        [ListDrawerSettings(CustomAddFunction = "AddElement", Expanded = true)]
        public List<Element> Elements = new List<Element>();        
        public string DefaultKey;
        
        private List<string> _states;


        /// <summary>
        /// Custom add function for the inspector list. Calling SetStates again with the stored list
        /// gives the new element a States list. Before the container has called SetStates, _states
        /// is null and the new element gets none until the container validates.
        /// </summary>
        public void AddElement()
        {
            Elements.Add(new Element());
            if(_states != null)
            {
                SetStates(_states);
            }
        }
        
        private void OnValidate()
        {
            if (Target == null)
            {
                Target = GetComponent<LocalizedTextModule>();
            }
        }

        /// <summary>
        /// Does nothing without a Target. The first matching element wins, so list order decides
        /// states that appear in several elements.
        /// </summary>
        public override void OnStateChange(string state)
        {
            if (Target == null)
                return;

            foreach(var element in Elements)
            {
                if(element.IncludeStates.Contains(state))
                {                    
                    Target.UpdateKey(element.Key);                    
                    return;
                }
            }

            Target.UpdateKey(DefaultKey);
        }

        /// <summary>
        /// Unlike the button view, an element without a list, or whose list is this very list,
        /// keeps a reference to states instead of a copy. The ReferenceEquals check matters: Clear
        /// on the shared list would empty the source that AddRange copies from. After this call,
        /// such elements share one list with the caller and with _states.
        /// </summary>
        public override void SetStates(List<string> states)
        {
            _states = states;
            
            foreach (var element in Elements)
            {
                if(element.States != null && !ReferenceEquals(element.States, states))
                {
                    element.States.Clear();
                    element.States.AddRange(states);
                    
                    continue;
                }                
                element.States = states;
            }
        }
    }
}
