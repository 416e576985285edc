/*
 * Answers find requests by locating map objects and returning them through FindObjectComplete, an
 * event this class also consumes to act on the first object found. A resource is traced through
 * the map's drop tables: buildings that reward it are tried first, then destructibles that drop
 * it, then chests. Each table becomes a list of brush/id links that are matched against the
 * objects manager's available objects. Matches in Available state win, then SubVisible, then
 * unspawned ones, taking the nearest to a given position or a seeded random pick. Object finds try
 * the id first and then the brush hash, and cell finds report whether the cell is visible anyway.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Dynamite;
using Expeditions.Map.Exploration;
using Expeditions.Map.Events;
using Expeditions.Resources;
using UnityEngine;

namespace Expeditions.Managers
{
    public class FindManager : ExpeditionManagerBase
    {
        /// <summary>
        /// Key used to match map objects. A non-zero Brush matches by brush hash, and a non-empty
        /// object Id matches by id. Index orders chest links and is 0 for the other kinds.
        /// </summary>
        private class ObjectLink
        {
            public int Brush;
            public string Id;
            public int Index;

            public ObjectLink(int brush, string id, int index)
            {
                Index = index;
                Brush = brush;
                Id = id;
            }

            public override string ToString()
            {
                return $"{Index} : {Brush} | {Id}";
            }
        }

        private ExpeditionSession _expeditionSession;
        /// <summary>
        /// Drawn once per manager. Random reseeds with it on every call, so picks from lists of the
        /// same size always land on the same index.
        /// </summary>
        private int _randomSeed;
        private Selection _selection;

        public FindManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
            _randomSeed = UnityEngine.Random.Range(0, Int32.MaxValue);
            _selection = new Selection(_expeditionSession, ObjectSelectionStateChanged.SelectionType.Standard);
        }

        public void Init()
        {
        }

        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case FindResource findResource:
                    FindResource(findResource);

                    break;

                case FindObject findObject:
                    FindObject(findObject);

                    break;

                case FindCell findCell:
                    FindCell(findCell);

                    break;

                case FindObjectComplete findResourceComplete:
                    OnObjectFound(findResourceComplete);

                    break;

                case OnInput onInput:
                    // A miss, a click on an object or a click on a grid element all clear the
                    // highlight left by an earlier find.
                    if (onInput.MissClicked || onInput.ObjectClicked || onInput.GridElement != null)
                    {
                        _selection.Deselect();
                    }

                    break;
            }

            return true;
        }

        public override void Dispose()
        {
            _expeditionSession = null;
            _selection.Dispose();
            _selection = null;
        }

        private void OnObjectFound(FindObjectComplete findResourceComplete)
        {
            // Only the first object in the result is acted on, and only when it is visible and
            // Available. Otherwise the event is ignored and the current selection stays as it is.
            var obj = findResourceComplete.MapObjects.FirstOrDefault();
            if (obj == null || !obj.IsVisible || obj.State != MapObjectStateType.Available)
            {
                return;
            }

            _selection.Deselect();

            // Destructibles are clicked straight away instead of highlighted. The other listed
            // kinds are added to the selection, and any kind not listed throws.
            switch (obj.Specific)
            {
                case Palette.ObjectSpecificType.Destructible:
                    _expeditionSession.SendEvent(new ClickObject(obj, false));
                    return;
                case Palette.ObjectSpecificType.Chest:
                case Palette.ObjectSpecificType.Decoration:
                case Palette.ObjectSpecificType.Building:
                case Palette.ObjectSpecificType.Blocker:
                case Palette.ObjectSpecificType.BlockingBuilding:
                case Palette.ObjectSpecificType.NPC:
                case Palette.ObjectSpecificType.Ground:
                case Palette.ObjectSpecificType.Roads:
                case Palette.ObjectSpecificType.Water:
                case Palette.ObjectSpecificType.Cloud:
                case Palette.ObjectSpecificType.Overlay:
                case Palette.ObjectSpecificType.Dynamite:
                    _selection.Add(obj);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void FindResource(FindResource findResource)
        {
            var objects = FindResource(findResource.Resource, findResource.Position);
            if (objects == null || !objects.Any())
            {
                return;
            }

            _expeditionSession.SendEvent(new FindObjectComplete(objects));
        }

        private void FindObject(FindObject findObject)
        {
            var objects = FindObject(findObject.ObjectId, findObject.BrushHash, findObject.Multiple);
            if (objects == null || !objects.Any())
            {
                return;
            }

            _expeditionSession.SendEvent(new FindObjectComplete(objects, findObject.ForceShowWidget));
        }

        private void FindCell(FindCell findCell)
        {
            // Reads the full exploration mask, so the exploration must already be initialized when
            // a FindCell arrives.
            var anywayVisible = _expeditionSession.ExplorationManager.Current.MaskFull.Get(findCell.Position).IsVisibleAnyway();
            _expeditionSession.SendEvent(new FindCellComplete(findCell.Position, anywayVisible));
        }

        private List<EEMapObject> FindResource(LoadableContent.Expeditions.Resources.ExpeditionResource resource, GridPosition position)
        {
            // The priority is buildings, then destructibles, then chests. A category is passed
            // over only when Find returns null for it, which happens when none of its linked
            // objects is in Available, SubVisible or unspawned state.
            var buildings = FindBuildings(resource);
            if (buildings.Any())
            {
                var foundBuildings = Find(buildings, position, false);
                if (foundBuildings != null)
                {
                    return foundBuildings;
                }
            }

            var destructibles = FindDestructible(resource);
            if (destructibles.Any())
            {
                var foundDestructibles = Find(destructibles, position, false);
                if (foundDestructibles != null)
                {
                    return foundDestructibles;
                }
            }

            var chests = FindChest(resource);
            // Chests are ordered by their drop-table Index. They are searched with multiple set,
            // so this step returns a list, possibly empty, rather than null.
            chests = chests.SortBy((link1, link2) => link1.Index < link2.Index).ToList();
            if (chests.Any())
            {
                return Find(chests, position, true);
            }

            return null;
        }

        /// <summary>
        /// Searches in tiers: Available objects first, then SubVisible, then unspawned objects
        /// (state None); objects in any other state are never returned. The first two tiers give a
        /// single object even when multiple is set, the nearest to position or a random one when
        /// position is null. Unspawned objects are all returned when multiple is set; otherwise one
        /// random pick is returned, or null when there are none.
        /// </summary>
        private List<EEMapObject> Find(List<ObjectLink> links, GridPosition? position, bool multiple)
        {
            var spawned = SelectAvailable(links);

            var available = spawned.FindAll(o => o.State == MapObjectStateType.Available);
            if (available.Any())
            {
                return new List<EEMapObject>()
                {
                    FindObjectComplete(position, available)
                };
            }

            var subVisible = spawned.FindAll(o => o.State == MapObjectStateType.SubVisible);
            if (subVisible.Any())
            {
                return new List<EEMapObject>()
                {
                    FindObjectComplete(position, subVisible)
                };
            }

            var unspawned = spawned.FindAll(o => o.State == MapObjectStateType.None);

            if (multiple)
            {
                return unspawned;
            }

            return GetRandom(unspawned);
        }

        private List<EEMapObject> GetRandom(List<EEMapObject> unspawned)
        {
            var random = Random(unspawned);
            if (random == null)
            {
                return null;
            }

            return new List<EEMapObject>()
            {
                random
            };
        }

        private List<EEMapObject> SelectAvailable(List<ObjectLink> links)
        {
            // Each link's matches are appended in turn, so an object that matches two links
            // appears twice.
            return links.SelectMany(GetAvailableObjects).ToList();
        }

        private EEMapObject FindObjectComplete(GridPosition? position, List<EEMapObject> spawned)
        {
            // With no position to measure from, a seeded random object is taken instead of the
            // nearest.
            if (position == null)
            {
                return Random(spawned.ToList());
            }

            return FindNearest(spawned, position.Value);
        }

        public List<EEMapObject> FindObject(string objectId, int brushHash, bool multiple)
        {
            // The id lookup wins. The brush hash is used only when the id is empty or matches no
            // dynamic object.
            return FindObject(objectId, multiple) ?? FindObject(brushHash, multiple);
        }

        private List<EEMapObject> FindObject(string objectId, bool multiple)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                return null;
            }

            // Id matches come from DynamicObjects whatever their state, unlike brush matches,
            // which go through Find's state tiers.
            var mapObjects = _expeditionSession.ObjectsManager.DynamicObjects.FindAll(a => a.Id == objectId);
            if (!mapObjects.Any())
            {
                return null;
            }

            if (multiple)
            {
                return mapObjects;
            }

            return new List<EEMapObject>(new[] {mapObjects.FirstOrDefault()});
        }

        private List<EEMapObject> FindObject(int brushHash, bool multiple)
        {
            // A brush hash of -1 returns null without searching.
            if (brushHash == -1)
            {
                return null;
            }

            // The link's id is empty, so only the brush hash can match.
            var result = Find(new List<ObjectLink> {new ObjectLink(brushHash, string.Empty, 0)}, null, multiple);

            if (multiple)
            {
                // With multiple set, results are ordered by distance from the grid cell at the
                // screen centre, nearest first. Find never returns null when multiple is true, so
                // this sort always receives a list.
                var center = _expeditionSession.InputManager.GetScreenCenterPosition();
                return SortByDistance(result, center);
            }

            return result;
        }

        private EEMapObject Random(IList<EEMapObject> mapObjects)
        {
            if (mapObjects.Any())
            {
                // A new generator seeded with the same fixed value each time. For a list of 5, for
                // example, the same index comes out on every call for this manager.
                var random = new System.Random(_randomSeed);
                var i = random.Next(0, mapObjects.Count);
                return mapObjects[i];
            }

            return default;
        }

        private List<ObjectLink> FindBuildings(LoadableContent.Expeditions.Resources.ExpeditionResource resource)
        {
            var dropInBuildings = DropInBuildings(resource);
            var buildings = new List<ObjectLink>();

            for (var i = 0; i < dropInBuildings.Count; i++)
            {
                var dropInBuilding = dropInBuildings[i];
                // A missing brush becomes 0, which GetAvailableObjects treats as matching by Id
                // only.
                var brush = dropInBuilding.Brush != null ? dropInBuilding.Brush.GetVirtualHashCode() : 0;
                buildings.Add(new ObjectLink(brush, dropInBuilding.Id, 0));
            }

            return buildings.ToList();
        }

        private List<ObjectLink> FindDestructible(LoadableContent.Expeditions.Resources.ExpeditionResource resource)
        {
            var dropInDestructibles = DropInDestructibles(resource);
            var destructibles = new List<ObjectLink>();

            for (var i = 0; i < dropInDestructibles.Count; i++)
            {
                var dropInDestructible = dropInDestructibles[i];
                // Destructible links carry no id, so they match by brush hash alone.
                destructibles.Add(new ObjectLink(dropInDestructible.Brush.GetVirtualHashCode(), string.Empty, 0));
            }

            return destructibles.ToList();
        }

        private List<ObjectLink> FindChest(LoadableContent.Expeditions.Resources.ExpeditionResource resource)
        {
            var dropInChests = DropInChests(resource);
            var chests = new List<ObjectLink>();

            for (var i = 0; i < dropInChests.Count; i++)
            {
                var dropInChest = dropInChests[i];
                var brush = dropInChest.Brush != null ? dropInChest.Brush.GetVirtualHashCode() : 0;
                // The loop index is stored so chests keep their table order when sorted later.
                chests.Add(new ObjectLink(brush, dropInChest.Id, i));
            }

            return chests.ToList();
        }

        private EEMapObject FindNearest(List<EEMapObject> mapObjects, GridPosition position)
        {
            return SortByDistance(mapObjects, position).FirstOrDefault();
        }

        public static List<EEMapObject> SortByDistance(List<EEMapObject> mapObjects, GridPosition position)
        {
            // Sorts the given list in place and returns that same list, so the caller's list is
            // reordered. List.Sort is not stable, so objects at equal distance may come out in any
            // order.
            mapObjects.Sort((o1, o2) =>
            {
                var distance1 = GridPosition.Distance(position, o1.Position);
                var distance2 = GridPosition.Distance(position, o2.Position);

                return distance1.CompareTo(distance2);
            });

            return mapObjects;
        }

        private List<BuildingObjectsTable.Element> DropInBuildings(LoadableContent.Expeditions.Resources.ExpeditionResource resource)
        {
            // Buildings whose reward list contains the resource.
            return _expeditionSession.MapResources.Buildings.List.FindAll(
                element => element.Reward.Exists(value => value.Id == resource)
            );
        }

        private List<DestructibleObjectsTable.Element> DropInDestructibles(LoadableContent.Expeditions.Resources.ExpeditionResource resource)
        {
            // Destructibles whose minimum or maximum drop is of this resource type.
            return _expeditionSession.MapResources.Destructible.List.FindAll(
                element => element.DropMinimum.Type == resource || element.DropMaximum.Type == resource
            );
        }

        private List<DropTable.Element> DropInChests(LoadableContent.Expeditions.Resources.ExpeditionResource resource)
        {
            // Chests whose drop list contains the resource.
            return _expeditionSession.MapResources.Chests.List.FindAll(
                element => element.DropList.Exists(drop => drop.Type == resource)
            );
        }

        private List<EEMapObject> GetAvailableObjects(ObjectLink link)
        {
            // Searches the union of the available and current-available objects, leaving out
            // completed ones. An object matches when the link's brush is non-zero and equals the
            // object's brush hash, or when the object has a non-empty id equal to the link's id.
            return _expeditionSession.ObjectsManager.AvailableObjects.Union(_expeditionSession.ObjectsManager.CurrentAvailableObjects)
                .Where(o => ((link.Brush != 0 && o.GetBrushHash() == link.Brush) || (!string.IsNullOrEmpty(o.Id) && link.Id.Equals(o.Id))) && o.State != MapObjectStateType.Completed).ToList();
        }
    }
}
