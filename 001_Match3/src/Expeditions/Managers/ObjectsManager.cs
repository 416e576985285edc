/*
 * Tracks the map's objects and keeps a grid of the currently spawned ones in step with
 * exploration, input and completion events. The constructor loads every object from the map data,
 * assigns its brush and layer, and splits the objects into static layers and dynamic Main/Hidden
 * ones, excluding dynamic objects whose Uid is already completed. Init then fills a pool grid with
 * the remaining available objects and spawns the static objects and NPCs. Later, objects move from
 * the pool into CurrentObjects as exploration reveals their cells, and they leave it on
 * DespawnObjects. A hidden-layer object is placed once its whole footprint is visible and free of
 * Main objects.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Palette;

namespace Expeditions.Managers
{
    public class ObjectsManager : ExpeditionManagerBase
    {
        #region Properties

        public List<EEMapObject> Objects = new List<EEMapObject>();
        public List<EEMapObject> StaticObjects = new List<EEMapObject>();
        public List<EEMapObject> DynamicObjects = new List<EEMapObject>();
        /// <summary>
        /// Uids of completed objects, taken from the expedition data at construction;
        /// CompleteObjects appends to this list.
        /// </summary>
        public List<int> RemovedObjects = new List<int>();
        /// <summary>
        /// Available Hidden-layer objects; these are the candidates that PlaceHiddenObjects checks.
        /// </summary>
        public List<EEMapObject> HiddenAvailableObjects = new List<EEMapObject>();
        public List<EEMapObject> AvailableObjects = new List<EEMapObject>();
        /// <summary>
        /// Objects that have been spawned into CurrentObjects and not despawned since.
        /// </summary>
        public List<EEMapObject> CurrentAvailableObjects = new List<EEMapObject>();
        
        private ExpeditionSession _expeditionSession;
        
        /// <summary>
        /// Grid of the spawned objects; it is used for click lookup here and read by
        /// ObjectsStatesManager for visibility and footprint checks.
        /// </summary>
        public MapGrid CurrentObjects;
        /// <summary>
        /// Available objects that are not spawned yet; Spawn removes each object from this grid as
        /// it is placed.
        /// </summary>
        private MapGrid _objectsPoolGrid;
        /// <summary>
        /// Built on ExplorationInitialized from the initially visible Main objects, so the start-up
        /// hidden placement can be checked before anything is spawned.
        /// </summary>
        private MapGrid _shadowGrid;

        #endregion


        #region Methods
        
        public ObjectsManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;

            var paletteTable = _expeditionSession.PaletteTable;
            CurrentObjects = new MapGrid(_expeditionSession.MapData, paletteTable);

            // Copied into a new list, so the filtering and changes below do not alter the map
            // data's own list.
            Objects = new List<EEMapObject>(_expeditionSession.MapData.Objects);

            foreach (var eeMapObject in Objects)
            {
                var brush = paletteTable.GetBrush(eeMapObject.GetBrushHash(false));
                eeMapObject.BrushAsset = brush;
                // MapLayer comes from the brush, so this loop must run before the layer filters
                // below.
                eeMapObject.MapLayer = brush.MapLayer;
            }
            
            RemovedObjects = _expeditionSession.ExpeditionModel.ExpeditionData.CompletedObjects;

            // Objects on other layers, such as NPC, go into neither list; Init spawns the NPCs
            // separately.
            StaticObjects = Objects.FindAll(o =>
                o.MapLayer == MapLayer.Ground ||
                o.MapLayer == MapLayer.Roads ||
                o.MapLayer == MapLayer.Decals ||
                o.MapLayer == MapLayer.Water);

            DynamicObjects = Objects.FindAll(o =>
                o.MapLayer == MapLayer.Main ||
                o.MapLayer == MapLayer.Hidden);

            // Completed dynamic objects are left out here, so Init never puts them into the pool
            // grid.
            AvailableObjects = DynamicObjects.FindAll(o => !RemovedObjects.Contains(o.Uid));
            HiddenAvailableObjects = AvailableObjects.FindAll(o => o.MapLayer == MapLayer.Hidden);
        }

        public void Init()
        {
            var npcs = Objects.FindAll(o => o.MapLayer == MapLayer.NPC);

            _objectsPoolGrid = new MapGrid(_expeditionSession.MapData, _expeditionSession.PaletteTable);
            // The pool holds every available Main/Hidden object, and exploration handlers take
            // their spawn candidates from its Main layer.
            _objectsPoolGrid.Place(AvailableObjects);

            // Static objects and NPCs are spawned unanimated; when these events reach OnEvent,
            // OnSpawnObject places them into CurrentObjects.
            _expeditionSession.SendEvent(new SpawnObjects(StaticObjects, animate: false));
            _expeditionSession.SendEvent(new SpawnObjects(npcs, animate: false));
            _expeditionSession.SendEvent(new ObjectsInitialized(AvailableObjects));
        }

        public override void Dispose()
        {
            CurrentObjects = null;
            _objectsPoolGrid.Clear();
            _shadowGrid.Clear();
            Objects = null;
            StaticObjects = null;
            DynamicObjects = null;
            RemovedObjects = null;
            HiddenAvailableObjects = null;
            AvailableObjects = null;
            CurrentAvailableObjects = null;
            _expeditionSession = null;
        }
        
        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case SpawnObjects @event:
                    OnSpawnObject(@event);
                    break;
                case DespawnObjects @event:
                    OnObjectsDespawned(@event);
                    break;
                case DespawnObjectsComplete @event:
                    // A finished despawn can free Main cells, so hidden placement is retried
                    // against CurrentObjects.
                    PlaceHidden();
                    break;
                case ExplorationChanged @event:
                    OnExplorationChanged(@event);
                    break;
                case ExplorationInitialized @event:
                    OnExplorationInitialized(@event);
                    break;
                case RelocateObject @event:
                    OnObjectReposition(@event);
                    break;
                case OnInput @event:
                    ClickObject(@event);
                    break;
                case CompleteObjects @event:
                    // Uids are recorded first, then the objects are despawned with animation; the
                    // resulting DespawnObjects removes them from the grids.
                    foreach (var mapObject in @event.MapObjects)
                    {
                        RemovedObjects.Add(mapObject.Uid);
                    }
                    
                    _expeditionSession.SendEvent(new DespawnObjects(@event.MapObjects, true));
                    break;
            }

            return true;
        }
        
        private void OnObjectReposition(RelocateObject relocateObject)
        {
            // The object is unplaced while it still has its old Position, so its old cells are
            // cleared, and it is placed again after the move.
            CurrentObjects.Unplace(relocateObject.MapObject);
            relocateObject.MapObject.Position = relocateObject.ToPosition;
            CurrentObjects.Place(relocateObject.MapObject);
        }

        /// <summary>
        /// Misses are ignored. A click with no object becomes a CellClicked. Otherwise the Main
        /// layer is tried before Hidden, so a Main object on the clicked cell takes precedence.
        /// </summary>
        private void ClickObject(OnInput onInput)
        {
            if (onInput.MissClicked)
            {
                return;
            }

            if (!onInput.ObjectClicked)
            {
                _expeditionSession.SendEvent(new CellClicked(onInput.GridElement.ClickedGridElement()));
                return;
            }

            var main = CurrentObjects.GetLayer(MapLayer.Main);

            if (ClickLayer(onInput, main))
            {
                return;
            }

            var hidden = CurrentObjects.GetLayer(MapLayer.Hidden);

            ClickLayer(onInput, hidden);
        }

        /// <summary>
        /// Returns true when the click is consumed: an available destructible, chest, decoration,
        /// building or blocking building raises ClickObject, and a Blocker swallows the click
        /// without raising an event. It returns false when the cell is empty on this layer, when
        /// the object is not Available at its Position, or when its kind is not listed, which lets
        /// ClickObject fall through to the Hidden layer.
        /// </summary>
        private bool ClickLayer(OnInput onInput, EEMapObject[,] layer)
        {
            var mapObject = CurrentObjects.Get(layer, onInput.GridElement.ClickedGridElement());

            if (mapObject == null)
            {
                return false;
            }

            if (!_expeditionSession.ObjectsStatesManager.IsAvailable(mapObject.Position))
            {
                return false;
            }

            switch (_expeditionSession.PaletteTable.GetBrush(mapObject.GetBrushHash(true)).GetSpecific)
            {
                case ObjectSpecificType.Destructible:
                case ObjectSpecificType.Chest:
                case ObjectSpecificType.Decoration:
                case ObjectSpecificType.Building:
                case ObjectSpecificType.BlockingBuilding:
                    _expeditionSession.SendEvent(new ClickObject(mapObject, true));
                    return true;

                case ObjectSpecificType.Blocker:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// At start, collects the pooled Main objects that cover any Available, Visible or
        /// SubVisible cell. AddUnique keeps a multi-cell object once even when several of its cells
        /// match. Hidden objects that fit the resulting grid are added, and everything collected is
        /// spawned unanimated.
        /// </summary>
        private void OnExplorationInitialized(ExplorationInitialized explorationInitialized)
        {
            var main = _objectsPoolGrid.GetLayer(MapLayer.Main);
            var spawnObjects = new List<EEMapObject>();

            for (var x = 0; x < explorationInitialized.Exploration.MaskFull.GetLength(0); x++)
            {
                for (var y = 0; y < explorationInitialized.Exploration.MaskFull.GetLength(1); y++)
                {
                    var visibilityState = explorationInitialized.Exploration.MaskFull[x, y];

                    if (visibilityState != VisibilityState.Available &&
                        visibilityState != VisibilityState.Visible &&
                        visibilityState != VisibilityState.SubVisible)
                    {
                        continue;
                    }

                    var position = new GridPosition(x, y);
                    var mapObject = _objectsPoolGrid.Get(main, position);

                    if (mapObject != null)
                    {
                        spawnObjects.AddUnique(mapObject);
                    }
                }
            }

            // Hidden placement is checked against this grid rather than CurrentObjects, because
            // the visible Main objects are not spawned yet.
            _shadowGrid = new MapGrid(_expeditionSession.MapData, _expeditionSession.PaletteTable);
            _shadowGrid.Place(spawnObjects);

            var hidden = PlaceHiddenObjects(_shadowGrid);
            spawnObjects.AddUniqueRange(hidden);

            if (!spawnObjects.Any())
            {
                return;
            }

            _expeditionSession.SendEvent(new SpawnObjects(spawnObjects, animate: false));
        }

        /// <summary>
        /// Places each object, then reports SpawnObjectsComplete with the same list and animate
        /// flag; ObjectsStatesManager sets the object states on that event.
        /// </summary>
        private void OnSpawnObject(SpawnObjects spawned)
        {
            foreach (var element in spawned.Elements)
            {
                Spawn(element);
            }

            _expeditionSession.SendEvent(new SpawnObjectsComplete(spawned.Elements, spawned.Animate));
        }

        public void Spawn(EEMapObject mapObject)
        {
            CurrentObjects.Place(mapObject);
            CurrentAvailableObjects.Add(mapObject);

            // Removes the pooled entry at the same layer and position, so later exploration cannot
            // spawn the object again. Static objects and NPCs are never in the pool, so for them
            // this lookup finds nothing.
            var mapObjectFromPool = _objectsPoolGrid.Get(mapObject.MapLayer, mapObject.Position);

            if (mapObjectFromPool != null)
            {
                _objectsPoolGrid.Unplace(mapObjectFromPool);
            }
        }

        /// <summary>
        /// Marking an object Despawned makes ObjectsStatesManager.ToState return Despawned for it.
        /// Removing it from the availability lists also stops it from being a hidden placement
        /// candidate.
        /// </summary>
        public void OnObjectsDespawned(DespawnObjects spawned)
        {
            foreach (var element in spawned.Elements)
            {
                element.Despawned = true;
                
                CurrentObjects.Unplace(element);
                CurrentAvailableObjects.Remove(element);
                AvailableObjects.Remove(element);
                HiddenAvailableObjects.Remove(element);
            }
            
            _expeditionSession.SendEvent(new DespawnObjectsComplete(spawned.Elements, spawned.Animate));
        }

        private void PlaceHidden()
        {
            var placedHidden = PlaceHiddenObjects(CurrentObjects);

            if (placedHidden.Any())
            {
                _expeditionSession.SendEvent(new SpawnObjects(placedHidden, true));
            }
        }

        /// <summary>
        /// Returns the hidden available objects that can appear on mapGrid, without placing them.
        /// An object is skipped if a Hidden object already sits at its position. Otherwise every
        /// cell of its footprint must be empty on Main and visible in the current exploration mask.
        /// For example, a hidden object over (2,3) and (3,3) is returned only when neither cell
        /// holds a Main object and both cells are visible.
        /// </summary>
        private List<EEMapObject> PlaceHiddenObjects(MapGrid mapGrid)
        {
            var placedHidden = new List<EEMapObject>();

            var mainLayer = mapGrid.GetLayer(MapLayer.Main);

            foreach (var hiddenAvailableObject in HiddenAvailableObjects)
            {
                if (mapGrid.Get(MapLayer.Hidden, hiddenAvailableObject.Position) != null)
                {
                    continue;
                }

                var hiddenMapObject = mapGrid.Get(hiddenAvailableObject);

                var result = hiddenMapObject.TrueForAll(position =>
                {
                    if (mapGrid.Get(mainLayer, position) != null)
                    {
                        return false;
                    }

                    if (!_expeditionSession.ExplorationManager.Current.MaskFull[position.X, position.Y].IsVisible())
                    {
                        return false;
                    }

                    return true;
                });

                if (result)
                {
                    placedHidden.Add(hiddenAvailableObject);
                }
            }

            return placedHidden;
        }

        /// <summary>
        /// Only cells whose previous state was Hidden can reveal new objects, and the pooled Main
        /// objects on those cells are spawned with animation. In this class, hidden-layer objects
        /// are placed only at exploration start and after a despawn completes.
        /// </summary>
        private void OnExplorationChanged(ExplorationChanged explorationChanged)
        {
            var spawnObjects = new List<EEMapObject>();
            var main = _objectsPoolGrid.GetLayer(MapLayer.Main);

            foreach (var delta in explorationChanged.Delta.List)
            {
                if (delta.From != VisibilityState.Hidden)
                {
                    continue;
                }

                var mapObject = _objectsPoolGrid.Get(main, delta.Position);

                if (mapObject != null)
                {
                    spawnObjects.AddUnique(mapObject);
                }
            }

            if (spawnObjects.Any())
            {
                _expeditionSession.SendEvent(new SpawnObjects(spawnObjects, animate: true));
            }
        }
        
        #endregion
    }
}
