/*
 * Finds the player character among the map objects, puts it on the session's start position and
 * moves it across the grid when a cell is clicked or an object is used. A move walks along a
 * pathfinder route, sending a RelocateObject event and re-sorting the NPC layer each time the view
 * enters a new cell. If the target is too far or unreachable, the view hides, relocates and shows
 * again instead. Init must run first, because it sets CharacterMapObj and the view that every move
 * drives.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Character;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Map.PathFinding;
using Expeditions.Managers;
using UnityEngine;

namespace Expeditions.Narrative
{
    public class CharacterController : ExpeditionManagerBase
    {
        /// <summary>
        /// Facing angle given to the view by InstantResetRotation in Init and by ResetRotation
        /// after every click-driven move.
        /// </summary>
        private const int INITIAL_ROTATION = 160;

        public EEMapObject CharacterMapObj { get; private set; }

        /// <summary>
        /// Read from the NPC config on each access. MoveCharacter uses it as a straight-line limit
        /// and, truncated to int, as the pathfinder's length limit.
        /// </summary>
        private float MAX_DISTANCE_TO_WALK => model.ExpeditionConfig.NPCConfig.MaxWalkDistance;
        
        private LoadableContent.Expeditions.ExpeditionModel model;
        private ExpeditionSession expeditionSession;

        private EECharacterView characterView;
        
        public CharacterController(ExpeditionSession expeditionSession)
        {
            this.expeditionSession = expeditionSession;
            this.model = expeditionSession.ExpeditionModel;
        }

        public void Init()
        {
            // Compares the virtual hash code of each brush asset with the session's character
            // brush and takes the first match; null when the map has none.
            CharacterMapObj = expeditionSession.ObjectsManager.Objects.FirstOrDefault(a => a.BrushAsset.GetVirtualHashCode() == expeditionSession.MapResources.CharacterBrush.GetVirtualHashCode());
            // With no character the view is never fetched, and CanMoveCharacterToCell returns
            // false, so clicks are ignored.
            if (CharacterMapObj == null)
                return;

            characterView = expeditionSession.MapView.Grid.Get(CharacterMapObj).GetComponent<EECharacterView>();
            characterView.TEMP_WALK_SPEED = () => model.ExpeditionConfig.NPCConfig.WalkSpeed;
            characterView.TEMP_ROTATION_DURATION = () => model.ExpeditionConfig.NPCConfig.RotateDuration;
            characterView.TEMP_SHOW_HIDE_DURATION = () => model.ExpeditionConfig.NPCConfig.ShowHideDuration;
            characterView.TEMP_WALK_ANIM_SPEED = () => model.ExpeditionConfig.NPCConfig.WalkAnimSpeed;
            
            InstantResetRotation();
            
            RelocateObject evt = new RelocateObject(
                CharacterMapObj,
                CharacterMapObj.Position,
                expeditionSession.ResourcesManager.GetStartPosition(), changeTransformPosition: true
            );
            expeditionSession.SendEvent(evt);
        }
        
        public override bool OnEvent(ExpeditionEvent evt)
        {
            if (evt is CellClicked cellClicked)
                OnGridClicked(cellClicked.GridPosition);
            
            return true;
        }

        public override void Dispose()
        {
            model = null;
            expeditionSession = null;
            CharacterMapObj = null;
            characterView = null;
        }

        private void OnGridClicked(GridPosition pos)
        {
            // Clicks are dropped while the destruction manager has anything queued.
            if (expeditionSession.DestructionManager.QueueCount > 0)
                return;
            
            if (CanMoveCharacterToCell(pos))
            {
                // After a click-driven move the character turns back to INITIAL_ROTATION; moves
                // made through MoveCharacterOnUseObject do not turn back.
                MoveCharacter(pos, ResetRotation);
            }
        }

        /// <summary>
        /// Passability predicate for the pathfinder: objects on blocking layers stop a walk only if
        /// their brush says so.
        /// </summary>
        private bool CanWalkTroughCell(GridPosition pos)
        {
            return CanMoveCharacterToCell(pos, true);
        }

        private bool CanMoveCharacterToCell(GridPosition pos, bool isForWalk = false)
        {
            if (CharacterMapObj == null)
                return false;
            
            return CanMoveToCell(expeditionSession, CharacterMapObj, pos, false, isForWalk: isForWalk);
        }

        /// <summary>
        /// A cell is enterable when it is on the grid, visible unless ignoreVisibility is set, and
        /// holds no blocking object other than objToMove. Ground, Decals and Roads never block, and
        /// Clouds stop blocking when visibility is ignored. For a destination check any other
        /// object blocks. For a walk check it blocks only if its brush has BlockWalk or lists the
        /// cell's offset from the object in CellsToBlockWalkAnyway. For example, an object at (3,4)
        /// listing (1,0) blocks cell (4,4).
        /// </summary>
        private static bool CanMoveToCell(
            ExpeditionSession expeditionSession,
            EEMapObject objToMove,
            GridPosition pos,
            bool ignoreVisibility,
            bool isForWalk = false
        )
        {
            if (expeditionSession.MapData.GridData.IsOut(pos))
                return false;
            
            if (!ignoreVisibility)
            {
                var visibility = expeditionSession.ExplorationManager.Current.MaskFull.Get(pos);
                if (!visibility.IsVisible())
                    return false;
            }
            
            var objectsAtCell = expeditionSession.ObjectsManager.CurrentObjects.GetAll(pos).Where(a => a != null && a != objToMove).ToList();
            if (objectsAtCell == null)
                return false;

            if (objectsAtCell.Any(mapObject =>
            {
                bool haveLayer = true;
                if (mapObject.MapLayer == MapLayer.Ground ||
                    mapObject.MapLayer == MapLayer.Decals ||
                    mapObject.MapLayer == MapLayer.Roads)
                {
                    haveLayer = false;
                }

                if (mapObject.MapLayer == MapLayer.Clouds && ignoreVisibility)
                    haveLayer = false;

                if (haveLayer)
                {
                    if (isForWalk)
                    {
                        var brush = expeditionSession.PaletteTable.GetBrush(mapObject.GetBrushHash(true));
                        if (brush.BlockWalk)
                            return true;
                        
                        if (brush.CellsToBlockWalkAnyway == null)
                            return false;
                        
                        return brush.CellsToBlockWalkAnyway.Any(cell => cell == (pos - mapObject.Position));
                    }

                    return true;
                }

                return false;
            }))
                return false;
            
            return true;
        }

        /// <summary>
        /// Walks only if the straight-line distance is within MAX_DISTANCE_TO_WALK and a path
        /// exists; otherwise the character jumps. With a limit of 15, from (0,0) the target (9,12)
        /// is exactly 15 away and may walk, while (12,12), about 16.97 away, always jumps.
        /// </summary>
        public void MoveCharacter(GridPosition pos, Action callback)
        {
            Func<float, float> sqr = (f) => f * f;

            bool distanceOk = Mathf.Sqrt(sqr(pos.X - CharacterMapObj.Position.X) + sqr(pos.Y - CharacterMapObj.Position.Y)) <=
                              MAX_DISTANCE_TO_WALK;
            
            List<GridPosition> path = null;
            if (distanceOk)
                path = Expeditions.Map.PathFinding.PathFinding.GetPath(CharacterMapObj.Position, pos, CanWalkTroughCell, (int) MAX_DISTANCE_TO_WALK);
            
            if (distanceOk && path != null)
            {
                // The view's world position is turned into a grid cell through the camera. A
                // relocate with changeTransformPosition false, plus a re-sort, is sent only when
                // that cell differs from the stored one.
                characterView.Move(path, expeditionSession.MapView, updateCallback: () =>
                {
                    var newPos = expeditionSession.MapView.CameraBehaviour.Camera.GetWorldGridPosition(characterView.transform.position);
                    
                    if (newPos != CharacterMapObj.Position)
                    {
                        RelocateObject evt = new RelocateObject(
                            CharacterMapObj,
                            CharacterMapObj.Position,
                            newPos, changeTransformPosition: false
                        );
                        expeditionSession.SendEvent(evt);
                        
                        expeditionSession.SortingManager.Sort(MapLayer.NPC);
                    }
                },
                    finishCallback: () =>
                    {
                        // The final relocate uses the exact target cell, then sorting runs, then
                        // the caller's callback.
                        RelocateObject evt = new RelocateObject(
                            CharacterMapObj,
                            CharacterMapObj.Position,
                            pos, changeTransformPosition: true
                        );
                        expeditionSession.SendEvent(evt);
                        
                        expeditionSession.SortingManager.Sort(MapLayer.NPC);
                        
                        callback?.CallSafe();
                    });
            }
            else
            {
                // Direction to the target in degrees, negated and shifted by 45 before being
                // passed to Hide: a target along +X gives 0 and is sent as 45, one along +Y gives
                // 90 and is sent as -45.
                float AngleRad = Mathf.Atan2(pos.Y - CharacterMapObj.Position.Y, pos.X - CharacterMapObj.Position.X);
                float AngleDeg = (180 / Mathf.PI) * AngleRad;

                AngleDeg = -AngleDeg + 45f;
                
                characterView.Hide(AngleDeg, callback: () =>
                {
                    RelocateObject evt = new RelocateObject(
                        CharacterMapObj,
                        CharacterMapObj.Position,
                        pos, changeTransformPosition: true
                    );
                    expeditionSession.SendEvent(evt);
                    
                    expeditionSession.SortingManager.Sort(MapLayer.NPC);
                    
                    characterView.Show(callback: () =>
                    {
                        characterView.PlayIdleAnimation();

                        callback?.CallSafe();
                    });
                });
            }
        }

        /// <summary>
        /// Aims at the object's middle cell, floor(size/2) in from its position, so an object at
        /// (10,6) of size 3x2 gives (11,7). GetClosestFreeCellToMove keeps that cell if it is free,
        /// else picks a nearby one. On arrival onBeginAnimation runs, then the use animation
        /// receives callback.
        /// </summary>
        public void MoveCharacterOnUseObject(EEMapObject obj, Action onBeginAnimation, Action callback)
        {
            if (CharacterMapObj == null)
            {
                callback?.Invoke();
                return;
            }
            
            GridPosition pos = new GridPosition(
                obj.Position.X + Mathf.FloorToInt(obj.BrushAsset.Size.X / 2f),
                obj.Position.Y + Mathf.FloorToInt(obj.BrushAsset.Size.Y / 2f)
            );

            var moveToPos = GetClosestFreeCellToMove(pos);
            MoveCharacter(moveToPos, () =>
            {
                onBeginAnimation();
                characterView.PlayUseObjectAnimation(callback);
            });
        }

        private void InstantResetRotation()
        {
            characterView.RotateInstant(INITIAL_ROTATION);
        }

        public void ResetRotation()
        {
            characterView.Rotate(INITIAL_ROTATION, null);
        }

        /// <summary>
        /// Searches up to radius 5 with visibility ignored; if nothing is free, the character's own
        /// position comes back, so Value is read from a set value.
        /// </summary>
        private GridPosition GetClosestFreeCellToMove(GridPosition pos, bool checkDistance = true)
        {
            return GetClosestFreeCell(expeditionSession, CharacterMapObj, CharacterMapObj.Position, pos, true, 5, checkDistance).Value;
        }
        
        /// <summary>
        /// Returns targetPos if enterable. Otherwise scans rings t = 1 to maxRadius - 1 from
        /// GetInRadius, using the destination rule, and stops at the first ring that has any
        /// enterable cell. Returns curPos, possibly null, if no ring has one.
        /// </summary>
        public static GridPosition? GetClosestFreeCell(ExpeditionSession expeditionSession, EEMapObject objToMove, GridPosition? curPos, GridPosition targetPos, bool ignoreVisibility, int maxRadius = 5, bool checkDistance = true)
        {
            if (CanMoveToCell(expeditionSession, objToMove, targetPos, ignoreVisibility))
                return targetPos;

            for(int t = 1; t < maxRadius; t++)
            {
                var cells = expeditionSession.ObjectsManager.CurrentObjects.GetInRadius(targetPos, t, t, false);
                cells = cells.Where(a => CanMoveToCell(expeditionSession, objToMove, a, ignoreVisibility)).ToList();

                if (cells.Count == 0)
                    continue;
                
                if (!checkDistance || !curPos.HasValue)
                    return cells.FirstOrDefault();
                
                Func<float, float> sqr = (f) => f * f;

                Func<GridPosition, float> distanceToChar = (aPos) =>
                    Mathf.Sqrt(sqr(curPos.Value.X - aPos.X) + sqr(curPos.Value.Y - aPos.Y));

                // Orders the ring's cells with SortBy on straight-line distance to curPos and
                // returns the first.
                cells = cells.SortBy((p1,p2) => distanceToChar(p1) < distanceToChar(p2), false).ToList();
                    
                return cells[0];
            }
            
            return curPos;
        }
    }
}
