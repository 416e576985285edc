/*
 * Maps a map object to its drop entry, matched by brush hash or by id. Each entry names a required
 * resource, with a count when one is set, and a list of drops.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using LoadableContent.Expeditions.Resources;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Expeditions.Resources
{
    [CreateAssetMenu(menuName = "#Expeditions/DecorationsObjectsTable")]
    public class DropTable : ScriptableObject
    {
        public List<Element> List = new List<Element>();

        public Element Get(EEMapObject mapObject)
        {
            // Find walks the list in order, so the first element matching either way wins, even
            // when a later element would match the other way. Returns null when none match.
            return List.Find(element => IsBrush(mapObject, element) || IsId(mapObject, element));
        }


        /// <summary>
        /// Entries with an empty id never match by id, so a map object with an empty id cannot
        /// match one.
        /// </summary>
        static Boolean IsId(EEMapObject mapObject, Element element) => !String.IsNullOrEmpty(element.Id) && element.Id.Equals(mapObject.Id);
        /// <summary>
        /// The map object's hash comes from GetBrushHash(true); entries with no brush never match
        /// by brush.
        /// </summary>
        static Boolean IsBrush(EEMapObject mapObject, Element element) => element.Brush != null && element.Brush.GetVirtualHashCode().Equals(mapObject.GetBrushHash(true));

        [System.Serializable]
        public class Element
        {
            [ShowIf("IsBrushVisible")]
            public EEBrush Brush;
            [ShowIf("IsIdVisible")]
            public string Id;
            
            public ExpeditionResource Requirement;
            [ShowIf("IsRequirementCountVisible")]
            public int RequirementCount;
            
            public List<Drop> DropList = new List<Drop>();

            private bool IsBrushVisible()
            {
                return string.IsNullOrEmpty(Id);
            }
            
            private bool IsIdVisible()
            {
                return Brush == null;
            }
            
            /// <summary>
            /// RequirementCount is shown only once a requirement resource is chosen.
            /// </summary>
            private bool IsRequirementCountVisible()
            {
                return Requirement != ExpeditionResource.None;
            }
        }
    }
}
