/*
 * Keeps one two-dimensional GameObject array per map layer, indexed [x, y] and sized by the grid
 * data, so each cell holds at most one view per layer. Initialize must run before any lookup or
 * Set, because it builds the arrays from GridData after the base class sets up. Set stores a view
 * and places it at the cell's isometric world position plus the brush asset offset. CleanLayer
 * only empties a slot, while Clear destroys every stored GameObject and drops the arrays.
 */
using Weldavo.Core.Helpers;
using UnityEngine;

namespace Expeditions.Map
{
    public class VisualIsometricGrid : IsometricGridBase
    {
        private GameObject[,] _layerWater;
        private GameObject[,] _layerGround;
        private GameObject[,] _layerRoads;
        private GameObject[,] _layerDecals;
        private GameObject[,] _layerHidden;
        private GameObject[,] _layerMain;
        private GameObject[,] _layerNpc;
        private GameObject[,] _layerClouds;
        private GameObject[,] _layerOverlay;
        private GameObject[,] _layerSubMain;

        public override void Initialize(GridData gridData)
        {
            base.Initialize(gridData);
            _layerWater = InitGrid();
            _layerGround = InitGrid();
            _layerRoads = InitGrid();
            _layerDecals = InitGrid();
            _layerHidden = InitGrid();
            _layerMain = InitGrid();
            _layerNpc = InitGrid();
            _layerClouds = InitGrid();
            _layerOverlay = InitGrid();
            _layerSubMain = InitGrid();
        }

        /// <summary>
        /// Takes the array by ref so the caller's field itself becomes null; after Clear,
        /// Initialize must run again before the grid is used. Returns early when GridData or the
        /// array is missing, so a second call does nothing.
        /// </summary>
        private void Clear(ref GameObject[,] array)
        {
            if (GridData == null)
            {
                return;
            }
            
            if (array == null)
            {
                return;
            }
            
            for (int y = 0; y < GridData.Y; y++)
            {
                for (int x = 0; x < GridData.X; x++)
                {
                    // Each non-null view is destroyed and its slot emptied, over the full GridData
                    // extent, with y in the outer loop and x in the inner loop.
                    var car = array[x, y];
                    if (car != null)
                    {
                        Object.Destroy(car);
                    }

                    array[x, y] = null;
                }
            }
            array = null;
        }

        public override void Clear()
        {
            // Base cleanup runs first, then each layer's views are destroyed in turn.
            base.Clear();
            Clear(ref _layerWater);
            Clear(ref _layerGround);
            Clear(ref _layerRoads);
            Clear(ref _layerDecals); 
            Clear(ref _layerHidden);
            Clear(ref _layerMain);
            Clear(ref _layerNpc);
            Clear(ref _layerClouds);
            Clear(ref _layerOverlay);
            Clear(ref _layerSubMain);
        }

        /// <summary>
        /// Returns the live array rather than a copy, so writes through it change the grid; it is
        /// null before Initialize and after Clear.
        /// </summary>
        public GameObject[,] GetLayer(MapLayer layer)
        {
            switch (layer)
            {
                case MapLayer.Ground:
                    return _layerGround;
                case MapLayer.Roads:
                    return _layerRoads;
                case MapLayer.Water:
                    return _layerWater;
                case MapLayer.Decals:
                    return _layerDecals;
                case MapLayer.Hidden:
                    return _layerHidden;
                case MapLayer.Main:
                    return _layerMain;
                case MapLayer.NPC:
                    return _layerNpc;
                case MapLayer.Clouds:
                    return _layerClouds;
                case MapLayer.Overlay:
                    return _layerOverlay;
                case MapLayer.SubMain:
                    return _layerSubMain;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(layer), layer, null);
            }
        }

        /// <summary>
        /// Looks up the cell at the object's own Position on the object's own MapLayer.
        /// </summary>
        public GameObject Get(EEMapObject mapObject)
        {
            var gridLayer = GetLayer(mapObject.MapLayer);
            var gameObject = gridLayer.Get(mapObject.Position);
            return gameObject;
        }
        
        public GameObject Get(MapLayer mapLayer, GridPosition gridPosition)
        {
            var gridLayer = GetLayer(mapLayer);
            var gameObject = gridLayer.Get(gridPosition);
            return gameObject;
        }

        /// <summary>
        /// The dimensions come from GridData, so base.Initialize must have set it first.
        /// </summary>
        private GameObject[,] InitGrid()
        {
            return new GameObject[GridData.X, GridData.Y];
        }

        /// <summary>
        /// The view is stored at the given position, which may differ from mapObject.Position,
        /// while CleanLayer(EEMapObject) clears mapObject.Position, so the two must be kept in
        /// step. Only in the editor is the view reparented under Root. A null view empties the slot
        /// and skips positioning.
        /// </summary>
        public void Set(EEMapObject mapObject, GridPosition position, GameObject view, bool changeTransformPosition = true)
        {
            if (Application.isEditor)
            {
                view.transform.SetParent(Root);
            }
            
            var gridLayer = GetLayer(mapObject.MapLayer);
            gridLayer.Set(position, view);

            if (view == null)
            {
                return;
            }

            SetPosition(position, view, GetBrushAssetVisualOffset(mapObject), changeTransformPosition);
        }
        
        /// <summary>
        /// Only the slot is emptied; unlike Clear, this destroys no GameObject.
        /// </summary>
        public void CleanLayer(EEMapObject mapObject)
        {
            var gridLayer = GetLayer(mapObject.MapLayer);
            gridLayer.Set(mapObject.Position, null);
        }
        
        public void CleanLayer(MapLayer mapLayer, GridPosition position)
        {
            var gridLayer = GetLayer(mapLayer);
            gridLayer.Set(position, null);
        }
        
        /// <summary>
        /// Converts the grid cell to a flat world position, then projects it into isometric space
        /// through the base class.
        /// </summary>
        public Vector3 ToWorldPosition(GridPosition position)
        {
            var worldPosition = GetWorldPosition(position);
            var isoWorldPosition = Convert2DToIso(worldPosition);
            return isoWorldPosition;
        }

        /// <summary>
        /// Uses the same two modes as VisualGridElement.SetPosition, but computes the target from
        /// the grid position on each call.
        /// </summary>
        public void SetPosition(GridPosition position, GameObject instance, Vector3 offset, bool changeTransformPosition = true)
        {
            if (changeTransformPosition)
            {
                instance.transform.position = ToWorldPosition(position) + offset;
            }
            else
            {
                instance.transform.position = instance.transform.position.WithZ(ToWorldPosition(position).z);
            }
        }

        /// <summary>
        /// A map object without a brush asset gets a zero offset.
        /// </summary>
        private static Vector2 GetBrushAssetVisualOffset(EEMapObject mapObject)
        {
            if (mapObject.BrushAsset != null)
            {
                return mapObject.BrushAsset.VisualOffset;
            }

            return Vector2.zero;
        }
    }
}
