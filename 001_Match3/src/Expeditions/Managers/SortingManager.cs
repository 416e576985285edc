/*
 * Assigns a local Z value to each visual in the listed layers once spawning completes. OnEvent
 * reacts only to SpawnObjectsComplete and runs Sort. Sort walks each listed layer of the visual
 * grid alongside the same layer of the object grid and passes each visual and object pair through
 * the two SortAs overloads. Flat layers get a fixed value per layer, while object layers get a
 * value from the object's footprint plus a per-layer offset. The three references are set in the
 * constructor and nulled by Dispose, so sorting only works between the two.
 */
using System;
using Weldavo.Core.Helpers;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Sorting;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Managers
{
    public class SortingManager : ExpeditionManagerBase
    {
        /// <summary>
        /// Fixed local Z values for flat layers: water gets the largest, decals the smallest, and
        /// ground and roads share 450, so these layers never vary by position.
        /// </summary>
        private const int NoneOffset = 0;
        private const int WaterOffset = 490;
        private const int GroundOffset = 450;
        private const int RoadsOffset = 450;
        private const int DecalOffset = 440;

        /// <summary>
        /// Scale for the footprint term; at 1 the footprint midpoint is used unchanged.
        /// </summary>
        private const float Offset = 1f;
        /// <summary>
        /// Base offset for object layers; GetOffset doubles it, so Main, SubMain, NPC and Hidden
        /// sit 0.4 above their footprint midpoint.
        /// </summary>
        private const float LocalOffset = 0.2f;

        private EEPaletteTable _paletteTable;
        private VisualIsometricGrid _isometricGrid;
        private MapGrid _objects;

        public SortingManager(VisualIsometricGrid grid, MapGrid objects, EEPaletteTable paletteTable)
        {
            _objects = objects;
            _isometricGrid = grid;
            _paletteTable = paletteTable;
        }

        public void Init()
        {
        }

        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case SpawnObjectsComplete _:
                    Sort();
                    break;
            }

            return true;
        }

        public override void Dispose()
        {
            _objects = null;
            _isometricGrid = null;
            _paletteTable = null;
        }

        public void Sort()
        {
            Sort(MapLayer.Water);
            Sort(MapLayer.Clouds);
            Sort(MapLayer.Main);
            Sort(MapLayer.SubMain);
            Sort(MapLayer.NPC);
            Sort(MapLayer.Hidden);
            Sort(MapLayer.Ground);
            Sort(MapLayer.Decals);
        }

        /// <summary>
        /// Views and objects are read at the same indices, so every non-null view needs a map
        /// object in that cell, because SortAs reads its brush without a null check; empty view
        /// cells are skipped.
        /// </summary>
        public void Sort(MapLayer layer)
        {
            var layerView = _isometricGrid.GetLayer(layer);
            var layerObj = _objects.GetLayer(layer);

            for (var i = 0; i < layerView.GetLength(0); i++)
            {
                for (var j = 0; j < layerView.GetLength(1); j++)
                {
                    var view = layerView[i, j];
                    if (view == null) continue;
                    var obj = layerObj[i, j];
                    SortAs(obj, view.transform, layer);
                }
            }
        }

        /// <summary>
        /// Takes the grid position from the map object and the footprint size from its brush, then
        /// defers to the transform-based overload.
        /// </summary>
        private void SortAs(EEMapObject mapObject, Transform visual, MapLayer layer)
        {
            var brush = mapObject.BrushAsset;
            var position = mapObject.Position;
            var size = brush.GetSize;

            SortAs(visual, layer, position, size);
        }

        private void SortAs(Transform visual, MapLayer layer, GridPosition position, EEMapObjectSize size)
        {
            // Computed for every layer but read only by the default branch.
            var data = StandardComparator.GetData(position, size);
            switch (layer)
            {
                case MapLayer.Water:
                    visual.SetLocalZ(WaterOffset);
                    break;
                case MapLayer.Ground:
                    visual.SetLocalZ(GroundOffset);
                    break;
                case MapLayer.Roads:
                    visual.SetLocalZ(RoadsOffset);
                    break;
                case MapLayer.Decals:
                    visual.SetLocalZ(DecalOffset);
                    break;
                case MapLayer.None:
                    visual.SetLocalZ(NoneOffset);
                    break;
                default:
                    // The value is the midpoint of the footprint's vertical distances plus the
                    // layer offset, so Min 3 and Max 5 give (5 + 3) / 2 * 1 + 0.4 = 4.4 on Main
                    // and 4 + 200 = 204 on Clouds.
                    visual.SetLocalZ((data.Max.VerticalDistance + data.Min.VerticalDistance) / 2f * Offset
                                     + GetOffset(layer));
                    break;
            }
        }

        /// <summary>
        /// Reached only from the default branch of SortAs, so Water, Ground, Roads, Decals and None
        /// never get here; Clouds sits 200 beyond the object layers, and any layer not listed
        /// throws.
        /// </summary>
        private float GetOffset(MapLayer mapLayer)
        {
            switch (mapLayer)
            {
                case MapLayer.Hidden:
                case MapLayer.Main:
                case MapLayer.NPC:
                case MapLayer.SubMain:
                    return LocalOffset * 2;
                case MapLayer.Clouds:
                    return 200;

                case MapLayer.None:
                    return 0;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mapLayer), mapLayer, null);
            }
        }
    }
}
