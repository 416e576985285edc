/*
 * Keeps a per-cell grid of object states and re-derives the state of each controllable object when
 * objects finish spawning or despawning, when exploration changes, or when an ObjectStateChanged
 * event arrives. The state is checked in a fixed order: Despawned first, then Completed (only
 * buildings whose resource state says so), then SubVisible when the object is not visible enough,
 * and otherwise Available. The grid is written only at the object's Position cell, with Despawned
 * stored as None. ObjectsManager reads this grid through IsAvailable before accepting a click, and
 * every change of state is announced as ObjectAvailableStateChanged.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Palette;

namespace Expeditions.Managers
{
    public class ObjectsStatesManager : ExpeditionManagerBase
    {
        #region Fields
        
        private ExpeditionSession _expeditionSession;

        #endregion
        
        
        #region Properties

        /// <summary>
        /// Sized to the map grid. Cells that have never been set keep the enum's default value.
        /// </summary>
        private MapObjectStateType[,] _grid;

        #endregion


        #region Methods

        public ObjectsStatesManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
            _grid = new MapObjectStateType[_expeditionSession.MapData.GridData.X, _expeditionSession.MapData.GridData.Y];
        }

        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case SpawnObjectsComplete @event:
                    SetObjectsState(@event.Elements, @event.Animate);
                    break;
                case DespawnObjectsComplete @event:
                    SetObjectsState(@event.Elements, @event.Animate);
                    break;
                case ExplorationChanged @event:
                    UpdateVisibility(@event, animate: true);
                    break;
                case ObjectStateChanged @event:
                    SetState(@event.MapObject, @event.Animate);
                    break;
            }

            return true;
        }

        public override void Dispose()
        {
            _expeditionSession = null;
            _grid = null;
        }

        public bool IsAvailable(GridPosition position)
        {
            // True only when the object whose Position is this cell was last set to Available; the
            // object's other footprint cells are never written.
            return _grid.Get(position) == MapObjectStateType.Available;
        }

        private void SetObjectsState(IEnumerable<EEMapObject> spawnObjectsElements, bool animate)
        {
            foreach (var element in spawnObjectsElements) 
                SetState(element, animate);
        }

        /// <summary>
        /// Gathers the spawned Main-layer objects on cells whose new visibility passes
        /// IsVisibleAnyway, each object once, and re-derives their states. Hidden-layer objects are
        /// not looked up here.
        /// </summary>
        private void UpdateVisibility(ExplorationChanged explorationChanged, bool animate)
        {
            var exploredObjects = new List<EEMapObject>();
            var main = _expeditionSession.ObjectsManager.CurrentObjects.GetLayer(MapLayer.Main);

            foreach (var delta in explorationChanged.Delta.List)
            {
                if (!delta.To.IsVisibleAnyway())
                {
                    continue;
                }

                var mapObject = _expeditionSession.ObjectsManager.CurrentObjects.Get(main, delta.Position);

                if (mapObject != null && !exploredObjects.Contains(mapObject))
                {
                    exploredObjects.Add(mapObject);
                }
            }

            if (!exploredObjects.Any())
            {
                return;
            }

            SetObjectsState(exploredObjects, animate);
        }

        private void SetState(EEMapObject mapObject, bool animate)
        {
            if (!IsControllable(mapObject))
            {
                return;
            }

            var newState = ToState(mapObject);
            var oldState = _grid.Get(mapObject.Position);
            // Despawned stays on the object but is stored as None in the grid, so IsAvailable is
            // false there. For example, despawning an Available object writes None and sends the
            // change Available to Despawned.
            var stateForGrid = newState == MapObjectStateType.Despawned ? MapObjectStateType.None : newState;

            _grid.Set(mapObject.Position, stateForGrid);
            mapObject.SetState(newState);

            // The comparison uses the grid's old value, so no event is sent when a re-check gives
            // the same state.
            if (oldState != newState)
            {
                _expeditionSession.SendEvent(new ObjectAvailableStateChanged(mapObject, oldState, newState, animate));
            }
        }

        public MapObjectStateType ToState(EEMapObject mapObject)
        {
            if (mapObject.Despawned)
            {
                return MapObjectStateType.Despawned;
            }

            if (IsCompletedState(mapObject))
            {
                return MapObjectStateType.Completed;
            }

            if (!IsVisible(mapObject))
            {
                return MapObjectStateType.SubVisible;
            }

            return MapObjectStateType.Available;
        }

        /// <summary>
        /// Only these kinds have states; for any other kind SetState returns without touching the
        /// grid.
        /// </summary>
        private bool IsControllable(EEMapObject mapObject)
        {
            var specificType = mapObject.Specific;

            switch (specificType)
            {
                case ObjectSpecificType.Building:
                case ObjectSpecificType.BlockingBuilding:
                case ObjectSpecificType.Destructible:
                case ObjectSpecificType.Chest:
                case ObjectSpecificType.Decoration:
                case ObjectSpecificType.Blocker:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only buildings and blocking buildings can be Completed, based on their building state
        /// from ResourcesManager; every other kind returns false.
        /// </summary>
        private bool IsCompletedState(EEMapObject mapObject)
        {
            switch (mapObject.Specific)
            {
                case ObjectSpecificType.Building:
                case ObjectSpecificType.BlockingBuilding:
                {
                    var buildingState = _expeditionSession.ResourcesManager.GetBuildingState(mapObject);

                    return buildingState.Completed;
                }
                    case ObjectSpecificType.Destructible:
                case ObjectSpecificType.Chest:
                case ObjectSpecificType.Decoration:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Buildings need every footprint cell visible, while the other listed kinds need at least
        /// one. For example, a 2x2 building with three visible cells is SubVisible, but a 2x2 chest
        /// with one visible cell is Available.
        /// </summary>
        private bool IsVisible(EEMapObject mapObject)
        {
            switch (mapObject.Specific)
            {
                case ObjectSpecificType.Building:
                case ObjectSpecificType.BlockingBuilding:
                    return IsInVisibleZone(mapObject, _expeditionSession.ExplorationManager.Current);
                case ObjectSpecificType.Destructible:
                case ObjectSpecificType.Chest:
                case ObjectSpecificType.Decoration:
                case ObjectSpecificType.Blocker:
                    return IsIntersectsVisibleZone(mapObject, _expeditionSession.ExplorationManager.Current);
                default:
                    return true;
            }
        }

        private bool IsIntersectsVisibleZone(EEMapObject eeMapObject, Exploration exploration)
        {
            // Footprint cells are taken from CurrentObjects, so the object has to be placed there
            // for this check to see its cells.
            return _expeditionSession.ObjectsManager.CurrentObjects.Get(eeMapObject)
                .Any(position => exploration.MaskFull.Get(position).IsVisible());
        }

        private bool IsInVisibleZone(EEMapObject eeMapObject, Exploration exploration)
        {
            return _expeditionSession.ObjectsManager.CurrentObjects.Get(eeMapObject)
                .TrueForAll(position => exploration.MaskFull.Get(position).IsVisible());
        }

        public void Init()
        {
            
        }
        #endregion
    }
}
