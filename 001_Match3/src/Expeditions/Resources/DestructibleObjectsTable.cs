/*
 * Lists destructible map objects, each keyed by a brush, with a minimum and maximum drop and an
 * energy value that defaults to 1. Get returns the first element whose brush hash matches, or
 * null; elements with no brush never match.
 */
using System;
using System.Collections.Generic;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;
using Expeditions.Resources;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using Random = System.Random;

namespace Expeditions.Resources
{
    [CreateAssetMenu(menuName = "#Expeditions/DestructibleObjectsTable")]
    public class DestructibleObjectsTable : ScriptableObject
    {
        public List<Element> List = new List<Element>();
        
        public Element Get(int brushHash)
        {
            return List.Find(element => element.Brush != null && element.Brush.GetVirtualHashCode() == brushHash);
        }
        
        [System.Serializable]
        public class Element
        {
            public EEBrush Brush;
            public Drop DropMinimum;
            public Drop DropMaximum;
            public int Energy = 1;
        }
    }
}
