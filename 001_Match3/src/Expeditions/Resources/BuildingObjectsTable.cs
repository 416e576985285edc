/*
 * Holds a list of building entries, each matched by a string id or by a brush hash, with an
 * ordered list of states, a reward and a localization key. Get prefers the id when one is given
 * and otherwise searches by brush hash. A building's progress is an index into its States, and it
 * counts as completed once that index reaches the state count.
 */
using System.Collections.Generic;
using LoadableContent.Expeditions.Resources;
using Expeditions.Palette;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Expeditions.Resources
{
    [CreateAssetMenu(menuName = "#Expeditions/BuildingObjectsTable")]
    public class BuildingObjectsTable : ScriptableObject
    {
        public List<Element> List = new List<Element>();

        /// <summary>
        /// A non-empty id decides the search alone: brushHash is then ignored, even when no element
        /// has that id. Find returns null when nothing matches, and elements with no brush are
        /// skipped in the hash search.
        /// </summary>
        public Element Get(string id, int brushHash)
        {
            if (!string.IsNullOrEmpty(id))
            {
                return List.Find(element => element.Id == id);
            }
            
            return List.Find(element => element.Brush != null && element.Brush.GetVirtualHashCode() == brushHash);
        }
        
        
        [System.Serializable]
        public class Element
        {
            [ShowIf("IsBrushVisible")]
            public EEBrush Brush;
            [ShowIf("IsIdVisible")]
            public string Id;

            public string localizationKey;

            public List<State> States;
            public List<ResourceValue> Reward;

            /// <summary>
            /// Inspector visibility: Brush is shown only while Id is empty, and Id only while Brush
            /// is unset.
            /// </summary>
            private bool IsBrushVisible()
            {
                return string.IsNullOrEmpty(Id);
            }
            
            private bool IsIdVisible()
            {
                return Brush == null;
            }

            public State Get(int index)
            {
                return States[index];
            }

            /// <summary>
            /// With 3 states, indices 0 to 2 are valid for Get, and 3 or more reads as completed,
            /// where Get(3) would throw.
            /// </summary>
            public bool IsCompleted(int currentState)
            {
                return currentState >= States.Count;
            }
        }

        [System.Serializable]
        public class State
        {
            public List<ResourceValue> List;
        }
    }
}
