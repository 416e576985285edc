/*
 * Holds, for one grid cell, the map object and its spawned GameObject on each of the ten map
 * layers, with one Element field per layer. Get, Set and Clear map a MapLayer to its field and
 * throw ArgumentOutOfRangeException for any other value. Set also moves the visual to the cell's
 * WorldPosition plus the brush asset's visual offset, so WorldPosition must be assigned before any
 * element is set. Clear only drops the reference and destroys no GameObject.
 */
using System;
using Weldavo.Core.Helpers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Map
{
    public class VisualGridElement : GridElementViewBase
    {
        /// <summary>
        /// Odin shows the layer fields in the inspector for viewing but not for editing.
        /// </summary>
        [ShowInInspector]
        [ReadOnly]
        public Element Water;
            
        [ShowInInspector]
        [ReadOnly]
        public Element Ground;
            
        [ShowInInspector]
        [ReadOnly]
        public Element Roads;
            
        [ShowInInspector]
        [ReadOnly]
        public Element Decals;
            
        [ShowInInspector]
        [ReadOnly]
        public Element Hidden;
        
        [ShowInInspector]
        [ReadOnly]
        public Element Main;
        
        [ShowInInspector]
        [ReadOnly]
        public Element NPC;
        
        [ShowInInspector]
        [ReadOnly]
        public Element Clouds;
            
        [ShowInInspector]
        [ReadOnly]
        public Element Overlay;
        
        [ShowInInspector]
        [ReadOnly]
        public Element SubMain;
            
        /// <summary>
        /// Pairs a map object with its scene visual; Set and GetBrushAssetVisualOffset read both,
        /// so neither may be null there.
        /// </summary>
        public class Element
        {
            public EEMapObject MapObject;
            public GameObject Visual;

            public Element(EEMapObject mapObject, GameObject visual)
            {
                MapObject = mapObject;
                Visual = visual;
            }
        }
        
        /// <summary>
        /// Returns null for a layer that was never set or has been cleared.
        /// </summary>
        public Element Get(MapLayer layer)
        {
            switch (layer)
            {
                case MapLayer.Water:
                    return Water;
                case MapLayer.Ground:
                    return Ground;
                case MapLayer.Roads:
                    return Roads;
                case MapLayer.Decals:
                    return Decals;
                case MapLayer.Main:
                    return Main;
                case MapLayer.NPC:
                    return NPC;
                case MapLayer.Hidden:
                    return Hidden;
                case MapLayer.Clouds:
                    return Clouds;
                case MapLayer.Overlay:
                    return Overlay;
                case MapLayer.SubMain:
                    return SubMain;
                default:
                    throw new ArgumentOutOfRangeException(nameof(layer), layer, null);
            }
        }

        /// <summary>
        /// With changeTransformPosition, the instance goes to WorldPosition plus the offset; the
        /// Vector2 offset carries a z of 0, so depth comes from WorldPosition alone. Without it, x
        /// and y stay where they are and only WorldPosition.z is passed to WithZ.
        /// </summary>
        public void SetPosition(GameObject instance, Vector3 offset, bool changeTransformPosition = true)
        {
            if (changeTransformPosition)
            {
                // For example, WorldPosition (4,2,7) with offset (0,0.5) places the instance at
                // (4,2.5,7).
                instance.transform.position = WorldPosition + offset;
            }
            else
            {
                instance.transform.position = instance.transform.position.WithZ(WorldPosition.z);
            }
        }

        /// <summary>
        /// Assigned from outside this class; every positioning call reads it, so it must hold the
        /// cell's world position first.
        /// </summary>
        public Vector3 WorldPosition;

        public void Set(MapLayer layer, Element element, bool changeTransformPosition = true)
        {
            // The visual is positioned before the layer is matched, so an unknown layer throws
            // after the visual has already moved.
            SetPosition(element.Visual, GetBrushAssetVisualOffset(element), changeTransformPosition);
            
            switch (layer)
            {
                case MapLayer.Water:
                    Water = element;
                    break;
                case MapLayer.Ground:
                    Ground = element;
                    break;
                case MapLayer.Roads:
                    Roads = element;
                    break;
                case MapLayer.Decals:
                    Decals = element;

                    break;
                case MapLayer.Hidden:
                    Hidden = element;
                    break;
                case MapLayer.Main:
                    Main = element;
                    break;
                case MapLayer.NPC:
                    NPC = element;
                    break;
                case MapLayer.Clouds:
                    Clouds = element;
                    break;
                case MapLayer.Overlay:
                    Overlay = element;
                    break;
                case MapLayer.SubMain:
                    SubMain = element;
                    
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(layer), layer, null);
            }
        }

        /// <summary>
        /// Objects without a brush asset get a zero offset.
        /// </summary>
        private static Vector2 GetBrushAssetVisualOffset(Element element)
        {
            if (element.MapObject.BrushAsset != null)
            {
                return element.MapObject.BrushAsset.VisualOffset;
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Only the reference is cleared; this method leaves the visual in the scene.
        /// </summary>
        public void Clear(MapLayer layer)
        {
            switch (layer)
            {
                case MapLayer.Water:
                    Water = null;
                    break;
                case MapLayer.Ground:
                    Ground = null;
                    break;
                case MapLayer.Roads:
                    Roads = null;
                    break;
                case MapLayer.Decals:
                    Decals = null;
                    break;
                case MapLayer.Main:
                    Main = null;
                    break;
                case MapLayer.NPC:
                    NPC = null;
                    break;
                case MapLayer.Hidden:
                    Hidden = null;
                    break;
                case MapLayer.Clouds:
                    Clouds = null;
                    break;
                case MapLayer.Overlay:
                    Overlay = null;
                    break;
                case MapLayer.SubMain:
                    SubMain = null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(layer), layer, null);
            }
        }
    }
}
