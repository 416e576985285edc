/*
 * Keeps cloud objects on the Clouds layer in step with map exploration. On ExplorationInitialized
 * it builds a CloudsMask from the exploration and the map's CloudsRandom and executes it. Every
 * cloud cell of that mask's MetaMask becomes a new object, and all of them are spawned in one
 * event. On ExplorationChanged it derives a new mask from the last one and diffs the two with
 * CloudsMaskDeltaCalculator. It then despawns the clouds found at removed cells and spawns clouds
 * at added cells. _lastMask must be built by initialization before any change event arrives, since
 * each change starts from it.
 */
using System;
using System.Collections.Generic;
using Expeditions.Map;
using Expeditions.Map.Clouds;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Palette;
using Expeditions.Resources;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Expeditions.Managers
{
    public class CloudsManager : ExpeditionManagerBase
    {
        #region Fields

        private EEMapResources _mapResources;
        private EEMapData _mapData;
        private CloudsMask _lastMask;
        private ExpeditionSession _expeditionSession;

        #endregion

        #region Ctor
        public CloudsManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
            _mapResources = expeditionSession.MapResources;
            _mapData = expeditionSession.MapData;
        }
        #endregion

        #region Update operation
        public void Init()
        {
        }
        public void Update()
        {
            // GetKey checks that Shift is held and GetKeyDown fires only on the frame F6 is
            // pressed, so one press repaints once.
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F6))
            {
                ColorizeCurrentMask();
            }
        }
        #endregion

        #region Helper methods


        /// <summary>
        /// Scans the whole MetaMask, with the first dimension as X and the second as Y. Each cloud
        /// cell yields one object, so a 10×8 mask with 12 cloud cells gives 12 objects.
        /// </summary>
        private List<EEMapObject> GetCloudsObjects(CloudsMask exploration)
        {
            var results = new List<EEMapObject>();
            for (int x = 0; x < exploration.MetaMask.GetLength(0); x++)
            {
                for (int y = 0; y < exploration.MetaMask.GetLength(1); y++)
                {
                    var cloudType = exploration.MetaMask[x, y];

                    if(!cloudType.IsAnyCloud())
                        continue;
                    
                    var newCloud = CloudToObject(new GridPosition(x, y), cloudType);
                    results.Add(newCloud);
                }
            }

            return results;
        }

        private EEMapObject CloudToObject(GridPosition position, CloudType cloudType)
        {
            var cloudBrush = GetCloudBrush(cloudType);
            // Each cloud takes a fresh Uid from the map data, so a cloud respawned on the same
            // cell gets a new Uid.
            EEMapObject cloud = new EEMapObject()
            {
                Uid = _mapData.NextUid(),
                Position = position,
                MapLayer = MapLayer.Clouds,
            };
            // Hash, virtual hash and brush asset are all taken from the same brush, so the object
            // matches that cloud size.
            cloud.SetHash(cloudBrush.Hash);
            cloud.SetVirtualHash(cloudBrush.GetVirtualHashCode());
            cloud.SetBrushAsset(cloudBrush);
            return cloud;
        }
        
        private EEBrush GetCloudBrush(CloudType type)
        {
            switch (type)
            {
                case CloudType.Small: return _mapResources.SmallCloud;
                case CloudType.Medium: return _mapResources.MediumCloud;
                case CloudType.Big: return _mapResources.BigCloud;
                // A type other than Small, Medium or Big throws ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        #endregion

        #region Expedition event overrides
        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case ExplorationChanged exploration: OnExplorationChanged(exploration); break;
                case ExplorationInitialized initState: Initialize(initState.Exploration); break;
            }

            return true;
        }

        public override void Dispose()
        {
            _mapResources = null;
            _mapData = null;
            _expeditionSession = null;
            _lastMask.Clear();
            _lastMask = null;
        }

        private void Initialize(Exploration exploration)
        {
            // Replaces any earlier mask; the new one is computed by Execute before it is read.
            _lastMask = new CloudsMask(exploration, _mapData.CloudsRandom);
            _lastMask.Execute();

            var newObjects = GetCloudsObjects(_lastMask);
            _expeditionSession.SendEvent(new SpawnObjects(newObjects.Select(o => o), false));
            
            ColorizeCurrentMask();
        }

        private void ColorizeCurrentMask()
        {
            // Painting is skipped until the gizmos grid is initialized.
            if (!_expeditionSession.MapView.GizmosGrid.IsInitialized)
                return;
                
            _lastMask.Colorize(_expeditionSession.MapView.GizmosGrid);
        }

        private void OnExplorationChanged(ExplorationChanged explorationChanged)
        {
            // The new state is a copy, so _lastMask stays unchanged until the diff has compared
            // old and new.
            var nextState = new CloudsMask(_lastMask);
            nextState.SetExploration(explorationChanged.Exploration);
            nextState.CutOff(explorationChanged.Delta);
            nextState.Refill();

            var deltaCalc = new CloudsMaskDeltaCalculator(_lastMask, nextState);
            var delta = deltaCalc.Execute();
            
            // The mask is swapped only after the delta is computed.
            _lastMask = nextState;
            ColorizeCurrentMask();
            
            if (delta.Despawned.Any())
            {
                var toDespawn = delta.Despawned.Select(position =>
                    {
                        // Clouds are looked up by layer and cell. A missing one is logged and then
                        // dropped by the Where filter, so DespawnObjects gets only existing
                        // objects.
                        EEMapObject cloud = _expeditionSession.ObjectsManager.CurrentObjects.Get(MapLayer.Clouds, position);
                        if (cloud == null)
                        {
                            Debug.Log($"there is no cloud in position {position}");
                        }

                        return cloud;
                    })
                    .Where(o => o != null).ToList();

                _expeditionSession.SendEvent(new DespawnObjects(toDespawn, false));
            }
            
            if (delta.Spawned.Any())
            {
                var newClouds = delta.Spawned.Select(gridPosition =>
                    {
                        // The type is read from the new mask, because spawned cells exist only in
                        // that state.
                        CloudType cloudType = nextState.MetaMask[gridPosition.X, gridPosition.Y];
                        return CloudToObject(gridPosition, cloudType);
                    })
                    .ToList();
                
                _expeditionSession.SendEvent(new SpawnObjects(newClouds, true));
            }
            
        }
        #endregion
    }
}
