/*
 * Decides where a dynamite blast may be placed and which destructible objects its energy reaches.
 * UpdateValid and UpdateSelectedObjects store their results in IsValid and CurrentSelectedObjects
 * for callers to read. Selection searches rings of growing radius around the target. Within each
 * ring, candidates are ordered by how their energy state compares with the blast's energy, and the
 * energy is shared out until none is left.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Managers;
using Expeditions.Map.Exploration;
using Expeditions.Palette;
using LoadableContent.Expeditions.Objects.Destructible;
using UnityEngine;

namespace Expeditions.Map.Dynamite
{
    public class Dynamite
    {
        public bool IsValid { get; private set; }

        public List<Destruction> CurrentSelectedObjects;

        private ExpeditionSession _expeditionSession;
        private readonly int _energy;
        private readonly int _minEnergy;
        private readonly int _radius;

        public Dynamite(ExpeditionSession expeditionSession, int energy, int minEnergy)
        {
            _expeditionSession = expeditionSession;
            _energy = energy;
            _minEnergy = minEnergy;
            // The search is limited to the grid's MaxSize() times four rings.
            _radius = _expeditionSession.MapData.GridData.MaxSize() * 4;
        }

        public void UpdateValid(GridPosition position)
        {
            IsValid = GetIsValid(position);
        }

        private bool GetIsValid(GridPosition position)
        {
            // The target must be a visible cell with a Ground object on the ground layer and no
            // Building or BlockingBuilding on the main layer; a main cell with nothing on it is
            // allowed.
            if (!_expeditionSession.ExplorationManager.Current.MaskFull.Get(position).IsVisible())
            {
                return false;
            }

            var ground = _expeditionSession.ObjectsManager.CurrentObjects.Get(MapLayer.Ground, position);
            if (ground == null)
            {
                return false;
            }
            if (ground.Specific != ObjectSpecificType.Ground)
            {
                return false;
            }

            var building = _expeditionSession.ObjectsManager.CurrentObjects.Get(MapLayer.Main, position);
            if (building == null)
            {
                return true;
            }

            var specific = building.Specific;
            if (specific == ObjectSpecificType.Building || specific == ObjectSpecificType.BlockingBuilding)
            {
                return false;
            }

            return true;
        }

        public void UpdateSelectedObjects(GridPosition position)
        {
            CurrentSelectedObjects = GetSelectedObjects(position);
        }

        public List<Destruction> GetSelectedObjects(GridPosition position)
        {
            var mainLayer = _expeditionSession.ObjectsManager.CurrentObjects.GetLayer(MapLayer.Main);

            var executionList = new List<Destruction>();

            var countdown = _energy;

            for (var radius = 1; radius < _radius; radius++)
            {
               // The last argument is true only for the first ring. A candidate must sit on a
               // visible cell and be Destructible, Available and not yet listed.
               var step = _expeditionSession.ObjectsManager.CurrentObjects
                   .GetInRadius(position, radius, radius, radius == 1)
                   .Where(gridPosition => _expeditionSession.ExplorationManager.Current.MaskFull.Get(gridPosition).IsVisible())
                   .Select(gridPosition => _expeditionSession.ObjectsManager.CurrentObjects.Get(mainLayer, gridPosition))
                   .Where(mapObject => mapObject != null 
                                       && mapObject.Specific == ObjectSpecificType.Destructible
                                       && mapObject.State == MapObjectStateType.Available
                                       && !Contains(executionList, mapObject)).ToList();

               var mapObjects = Sort(step);

                var breakout = false;
                foreach (var mapObject in mapObjects)
                {
                    // Guards against one object being returned for several cells of the same ring.
                    if (Contains(executionList, mapObject))
                    {
                        continue;
                    }
                    
                    var totalEnergy = _expeditionSession.ResourcesManager.CurrentEnergyForObject(mapObject);

                    // Each object takes what it still needs, capped by what is left. With energy
                    // 10 and needs of 4, 3 and 5, the objects take 4, 3 and 3, and the search
                    // stops at 0. With energy 0, the first object is listed with 0 and the search
                    // stops.
                    var consumedEnergy = Mathf.Min(countdown, totalEnergy);
                    countdown -= consumedEnergy;

                    executionList.Add(new Destruction(mapObject, consumedEnergy));

                    if (countdown <= 0)
                    {
                        breakout = true;
                        break;
                    }
                }

                if (breakout)
                {
                    break;
                }
            }

            return executionList;
        }
        
        private static bool Contains(List<Destruction> executionList, EEMapObject mapObject)
        {
            return executionList.Exists(destruction => destruction.MapObject.Equals(mapObject));
        }

        /// <summary>
        /// Groups the candidates by priority and keeps the ring order within each group. First come
        /// objects whose total energy fits the blast energy, then those whose remaining need is at
        /// most the minimum energy. Next come those whose state has Min false, then those whose
        /// state has Max false. Objects that match none of these are left out.
        /// </summary>
        private List<EEMapObject> Sort(List<EEMapObject> mapObjects)
        {
            var result = new List<EEMapObject>();
            MoveToBy(mapObjects, result, Full);
            MoveToBy(mapObjects, result, Min);
            MoveToBy(mapObjects, result, MinDrop);
            MoveToBy(mapObjects, result, MaxDrop);

            return result;
        }

        private bool Full(EEMapObject mapObject)
        {
            return _expeditionSession.ResourcesManager.GetEnergyForObject(mapObject) <= _energy;
        }

        private bool Min(EEMapObject mapObject)
        {
            var state = _expeditionSession.ResourcesManager.GetObjectState(mapObject);
            var total = _expeditionSession.ResourcesManager.GetEnergyForObject(mapObject);
            var required = state.GetRequiredEnergy(total);

            return required <= _minEnergy;
        }

        private bool MinDrop(EEMapObject mapObject)
        {
            return !_expeditionSession.ResourcesManager.GetObjectState(mapObject).Min;
        }
        
        private bool MaxDrop(EEMapObject mapObject)
        {
            return !_expeditionSession.ResourcesManager.GetObjectState(mapObject).Max;
        }
        
        private void MoveToBy(List<EEMapObject> mapObjects, List<EEMapObject> result, System.Predicate<EEMapObject> func)         
        {
            var objects = mapObjects.FindAll(func);                      
            result.AddRange(objects);
            // Removing the objects already taken keeps any object from joining two groups; note
            // that this changes the input list.
            mapObjects.RemoveAll(o => objects.Contains(o));
        }

        public void Dispose()
        {
            // Clears the list itself, so a caller still holding CurrentSelectedObjects sees it
            // empty.
            CurrentSelectedObjects?.Clear();
            CurrentSelectedObjects = null;
                
            _expeditionSession = null;
        }

        /// <summary>
        /// Pairs an object with the energy this blast spends on it.
        /// </summary>
        public class Destruction
        {
            public EEMapObject MapObject { get; }
            public int ConsumedEnergy { get; }

            public Destruction(EEMapObject mapObject, int consumedEnergy)
            {
                MapObject = mapObject;
                ConsumedEnergy = consumedEnergy;
            }
        }
    }
}
