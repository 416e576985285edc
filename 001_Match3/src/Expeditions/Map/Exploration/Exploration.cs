/*
 * Computes a visibility mask for an expedition map on a coarse grid where each mask cell covers a
 * 4x4 block of map cells. Execute runs a fixed pipeline over the shared Mask. First, tile
 * overrides and blocking objects mark blocks Occupied. A flood fill from the start block then
 * marks the reachable open area Visible. Occupied blocks next to that area, and blocks freed by
 * directional blockers, become Available, the ring after them becomes SubVisible, and everything
 * left becomes Hidden. Per-tile states from map data are written over the result, and MaskFull
 * copies each coarse cell out to map resolution. Colorize and ColorizeOccupied only draw gizmos.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Map.Exploration
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class Exploration
    {
        /// <summary>
        /// Side length of the square block of map cells that one Mask cell covers.
        /// </summary>
        private const int DownScaleSize = 4;
        
        private readonly MapGrid _map;
        private readonly List<EEMapObject> _objects;
        private readonly IExplorationVisibility _explorationVisibility;

        /// <summary>
        /// GridData holds the full map size. DownScaledGridData holds the Mask size and bounds
        /// every neighbour step below.
        /// </summary>
        public readonly GridData GridData;
        public readonly GridData DownScaledGridData;
        /// <summary>
        /// Used directly as a Mask index, so map data must give the start in coarse-grid
        /// coordinates.
        /// </summary>
        private readonly GridPosition _startPosition;

        /// <summary>
        /// Mask is the working grid that every step reads and writes. MaskFull is filled only at
        /// the end of Execute.
        /// </summary>
        public readonly VisibilityState[,] Mask;
        public readonly VisibilityState[,] MaskFull;

        /// <summary>
        /// Unit offsets in Mask coordinates, with y growing upward. The fill steps move along up,
        /// down, right and left.
        /// </summary>
        private readonly GridPosition _up = new GridPosition(0, 1);
        private readonly GridPosition _down = new GridPosition(0, -1);
        private readonly GridPosition _right = new GridPosition(1, 0);
        private readonly GridPosition _left = new GridPosition(-1, 0);
        private readonly GridPosition _upLeft = new GridPosition(-1, 1);
        private readonly GridPosition _upRight = new GridPosition(1, 1);
        private readonly GridPosition _downLeft = new GridPosition(-1, -1);
        private readonly GridPosition _downRight = new GridPosition(1, -1);

        /// <summary>
        /// Keeps references to the map, the object list and the visibility rule, and allocates both
        /// masks. Nothing is computed until Execute runs.
        /// </summary>
        public Exploration(MapGrid map, List<EEMapObject> objects, IExplorationVisibility explorationVisibility)
        {
            _map = map;
            _objects = objects;
            _explorationVisibility = explorationVisibility;

            GridData = map.Data.GridData;
            _startPosition = _map.Data.StartPosition;
            
            // Integer division drops partial blocks. For example, a 50x40 map gives a 12x10 Mask,
            // while MaskFull stays 50x40.
            DownScaledGridData = new GridData(map.Data.GridData.X / DownScaleSize, map.Data.GridData.Y / DownScaleSize);
            Mask = new VisibilityState[DownScaledGridData.X, DownScaledGridData.Y];
            MaskFull = new VisibilityState[GridData.X, GridData.Y];
        }

        /// <summary>
        /// Order matters. Occupied must be set before the fill so the fill stops at it.
        /// SetAvailable needs the finished visible list. Blocker unlocks must come before
        /// SetSubVisible so their blocks get a ring too. Overrides run after all computed states.
        /// </summary>
        public void Execute()
        {
            var visiblePositions = new List<GridPosition>();
            var availablePositions = new List<GridPosition>();

            // NoClouds tiles count as Occupied during computation, so the fill does not spread
            // through them. PostExplorationOverride later shows them as Visible.
            PreExplorationOverride();
            
            SetOccupied();
            // Runs after SetOccupied, so the start block is Visible even if a blocking object
            // covers it.
            SetStartPosition(visiblePositions);
            SetVisible(visiblePositions, _startPosition);
            SetAvailable(visiblePositions, availablePositions);
            UnlockByBlockers(availablePositions);
            SetSubVisible(availablePositions);
            SetInvisible();

            PostExplorationOverride();
            
            // Runs last so MaskFull reflects the tile overrides.
            SetMaskFull();
        }
        
        /// <summary>
        /// Copies each coarse cell into its block; for example, Mask[2,1] fills MaskFull x 8..11, y
        /// 4..7. Map cells past the last whole block, such as columns 48-49 of a 50-wide map, are
        /// not written here.
        /// </summary>
        private void SetMaskFull()
        {
            for (var x = 0; x < Mask.GetLength(0); x++)
            {
                for (var y = 0; y < Mask.GetLength(1); y++)
                {
                    var state = Mask[x, y];
                    
                    for (var dx = 0; dx < DownScaleSize; dx++)
                    {
                        for (var dy = 0; dy < DownScaleSize; dy++)
                        {
                            var px = x * DownScaleSize + dx;
                            var py = y * DownScaleSize + dy;
                            
                            MaskFull[px, py] = state;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The start block goes into visiblePositions first, so the visited check in
        /// SetVisibleInner keeps the fill from re-entering it.
        /// </summary>
        private void SetStartPosition(List<GridPosition> visiblePositions)
        {
            visiblePositions.Add(_startPosition);
            Mask[_startPosition.X, _startPosition.Y] = VisibilityState.Visible;
        }
        
        /// <summary>
        /// Gizmo colours only. NoClouds and Visible share yellow, and any state without a case
        /// here, SoftOccupied among them, throws ArgumentOutOfRangeException.
        /// </summary>
        private Color VisibilityStateToColor(VisibilityState state)
        {
            switch (state)
            {
                case VisibilityState.None: return Color.white;
                case VisibilityState.StartPosition: return Color.blue;
                case VisibilityState.Occupied: return Color.white;
                case VisibilityState.NoClouds:
                case VisibilityState.Visible: return Color.yellow;
                case VisibilityState.Available: return Color.cyan;
                case VisibilityState.SubVisible: return Color.magenta;
                case VisibilityState.Hidden: return Color.red;
                default: throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// Clears the gizmo grid and paints one colour per Mask cell at coarse coordinates. It does
        /// nothing if the gizmo grid is not initialised.
        /// </summary>
        public void Colorize(GizmosIsometricGrid gizmosIsometricGrid)
        {
            if (!gizmosIsometricGrid.IsInitialized) return;
            
            gizmosIsometricGrid.CleanMatrix();
            for (var x = 0; x < Mask.GetLength(0); x++)
            {
                for (var y = 0; y < Mask.GetLength(1); y++)
                {
                    var position = new GridPosition(x, y);
                    var state = Mask[x, y];
                    ColorizePosition(gizmosIsometricGrid, position, VisibilityStateToColor(state));
                }
            }
        }

        /// <summary>
        /// Paints the footprints of blocking objects at full map resolution, using the same
        /// positions SetOccupied later scales down.
        /// </summary>
        public void ColorizeOccupied(GizmosIsometricGrid gizmosIsometricGrid)
        {
            if (!gizmosIsometricGrid.IsInitialized) return;
            
            gizmosIsometricGrid.CleanMatrix();
            foreach (var mapObject in _objects)
            {
                if (!_explorationVisibility.IsBlocksExploration(mapObject)) continue;
                
                var brush = mapObject.BrushAsset;
                var positions = _map.Get(mapObject.Position + brush.GetExplorationPointOffset, brush, true);
                foreach (var position in positions)
                {
                    gizmosIsometricGrid.SetUnavailable(position);
                }
            }
        }

        private void ColorizePosition(GizmosIsometricGrid gizmosIsometricGrid, GridPosition snappedPosition, Color color)
        {
            if (!gizmosIsometricGrid.IsInitialized) return;
            
            gizmosIsometricGrid.SetColor(snappedPosition, color);
        }

        /// <summary>
        /// For every object the visibility rule says blocks exploration, takes the footprint cells
        /// that _map.Get returns for its position plus the brush's exploration offset. Each
        /// footprint cell marks its containing block Occupied, so one covered cell is enough. For
        /// example, cell (9,6) marks block (2,1).
        /// </summary>
        private void SetOccupied()
        {
            foreach (var mapObject in _objects)
            {
                if (!_explorationVisibility.IsBlocksExploration(mapObject)) continue;
                
                var brush = mapObject.BrushAsset;
                var positions = _map.Get(mapObject.Position + brush.GetExplorationPointOffset, brush, true);
                foreach (var position in positions)
                {
                    var downScaledPosition = new GridPosition(position.X / DownScaleSize, position.Y / DownScaleSize);
                    Mask[downScaledPosition.X, downScaledPosition.Y] = VisibilityState.Occupied;
                }
            }
        }

        /// <summary>
        /// For each Blocker object with a direction, finds the block containing its anchor
        /// position. If the check in Unlock succeeds, that block becomes Available and is added to
        /// the list once, thanks to the Exists check.
        /// </summary>
        private void UnlockByBlockers(List<GridPosition> available)
        {
            foreach (var mapObject in _objects)
            {
                if (mapObject.Specific != ObjectSpecificType.Blocker) continue;
                if (mapObject.BrushAsset.BlockerDirection == BlockerDirection.None) continue;
                
                var position = new GridPosition(mapObject.Position.X / DownScaleSize, mapObject.Position.Y / DownScaleSize);
                if (Unlock(mapObject.BrushAsset.BlockerDirection, position))
                {
                    if (!available.Exists(position2 => position2.Equals(position))) available.Add(position);
                }
            }
        }

        /// <summary>
        /// Each diagonal direction tests its two orthogonal neighbours; for example, TopLeft tests
        /// up, then left. The || stops at the first success. None is skipped by the caller, and any
        /// other unlisted value throws.
        /// </summary>
        private bool Unlock(BlockerDirection blockerDirection, GridPosition position)
        {
            switch (blockerDirection)
            {
                case BlockerDirection.TopLeft:
                    return Unlock(position, _up) || Unlock(position, _left);
                case BlockerDirection.TopRight:
                    return Unlock(position, _up) || Unlock(position, _right);
                case BlockerDirection.BottomLeft:
                    return Unlock(position, _down) || Unlock(position, _left);
                case BlockerDirection.BottomRight:
                    return Unlock(position, _down) || Unlock(position, _right);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Checks the neighbour at position + vector but, on success, marks the blocker's own block
        /// Available through Mask.Set, not the neighbour. Example: a blocker in block (3,5) facing
        /// TopLeft checks (3,6) and then (2,5).
        /// </summary>
        private bool Unlock(GridPosition position, GridPosition vector)
        {
            var pos = position + vector;
            if (DownScaledGridData.IsOut(pos)) return false;
            
            if (!IsVisible(pos)) return false;
            
            Mask.Set(position, VisibilityState.Available);
            return true;
        }

        /// <summary>
        /// Only StartPosition and Visible count, so a neighbour that is merely Available or
        /// SubVisible does not free a blocker.
        /// </summary>
        private bool IsVisible(GridPosition position)
        {
            return Mask[position.X, position.Y].IsVisible();
        }

        /// <summary>
        /// Visits the four orthogonal neighbours. Together with SetVisibleInner this forms a
        /// recursive depth-first flood fill, whose recursion depth grows with the size of the open
        /// area.
        /// </summary>
        private void SetVisible(List<GridPosition> visiblePositions, GridPosition startPosition)
        {
            SetVisibleInner(visiblePositions, startPosition + _up);
            SetVisibleInner(visiblePositions, startPosition + _down);
            SetVisibleInner(visiblePositions, startPosition + _right);
            SetVisibleInner(visiblePositions, startPosition + _left);
        }

        /// <summary>
        /// The fill stops at blocks that are out of bounds, already visited, Occupied or
        /// SoftOccupied. Any other block becomes Visible, is recorded, and spreads further.
        /// </summary>
        private void SetVisibleInner(List<GridPosition> visiblePositions, GridPosition from)
        {
            if (DownScaledGridData.IsOut(from)) return;

            if (visiblePositions.Contains(from)) return;

            var visibilityState = Mask[from.X, from.Y];
            if (visibilityState == VisibilityState.Occupied || visibilityState == VisibilityState.SoftOccupied) return;
            
            Mask[from.X, from.Y] = VisibilityState.Visible;
            visiblePositions.Add(from);

            SetVisible(visiblePositions, from);
        }

        /// <summary>
        /// After the fill, every Occupied or SoftOccupied orthogonal neighbour of a visible block
        /// becomes Available.
        /// </summary>
        private void SetAvailable(List<GridPosition> visiblePositions, List<GridPosition> availablePositions)
        {
            foreach (var visiblePosition in visiblePositions)
            {
                SetAvailableInner(visiblePosition + _up, availablePositions);
                SetAvailableInner(visiblePosition + _down, availablePositions);
                SetAvailableInner(visiblePosition + _right, availablePositions);
                SetAvailableInner(visiblePosition + _left, availablePositions);
            }
        }

        private void SetAvailableInner(GridPosition from, List<GridPosition> availablePositions)
        {
            if (DownScaledGridData.IsOut(from)) return;
            
            var visibilityState = Mask[from.X, from.Y];
            if (visibilityState != VisibilityState.Occupied && visibilityState != VisibilityState.SoftOccupied) return;
            
            // Once a block is Available it no longer matches the Occupied test, so a second
            // visible neighbour cannot add it to the list again.
            Mask[from.X, from.Y] = VisibilityState.Available;
            availablePositions.Add(from);
        }

        /// <summary>
        /// Adds one more ring: neighbours of Available blocks that are still Occupied become
        /// SubVisible. SoftOccupied blocks are left unchanged here.
        /// </summary>
        private void SetSubVisible(List<GridPosition> positions)
        {
            foreach (var gridPosition in positions)
            {
                SetSubVisibleInner(gridPosition + _up);
                SetSubVisibleInner(gridPosition + _down);
                SetSubVisibleInner(gridPosition + _right);
                SetSubVisibleInner(gridPosition + _left);
            }
        }
        
        private void SetSubVisibleInner(GridPosition from)
        {
            if (DownScaledGridData.IsOut(from)) return;
            
            if (Mask[from.X, from.Y] != VisibilityState.Occupied) return;
            
            Mask[from.X, from.Y] = VisibilityState.SubVisible;
        }

        /// <summary>
        /// Blocks never reached (None) and occupied blocks outside the SubVisible ring both become
        /// Hidden; every other state is kept.
        /// </summary>
        private void SetInvisible()
        {
            var width = Mask.GetLength(0);
            var height = Mask.GetLength(1);
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    var visibilityState = Mask[x, y];
                    if (visibilityState != VisibilityState.None && visibilityState != VisibilityState.Occupied) continue;

                    Mask[x, y] = VisibilityState.Hidden;
                }
            }
        }

        /// <summary>
        /// Tile meta positions index Mask directly, so they are coarse-grid coordinates.
        /// </summary>
        private void PreExplorationOverride()
        {
            foreach (var tileMeta in _map.Data.TilesMeta)
            {
                if (tileMeta.State == VisibilityState.NoClouds)
                {
                    Mask[tileMeta.Position.X, tileMeta.Position.Y] = VisibilityState.Occupied;
                }
            }
        }
        
        /// <summary>
        /// Every tile meta entry overwrites its block whatever was computed: NoClouds becomes
        /// Visible, and any other stored state is written as it is.
        /// </summary>
        private void PostExplorationOverride()
        {
            foreach (var tileMeta in _map.Data.TilesMeta)
            {
                if (tileMeta.State == VisibilityState.NoClouds)
                {
                    Mask[tileMeta.Position.X, tileMeta.Position.Y] = VisibilityState.Visible;
                }
                else
                {
                    Mask[tileMeta.Position.X, tileMeta.Position.Y] = tileMeta.State;
                }
            }
        }
    }
}
