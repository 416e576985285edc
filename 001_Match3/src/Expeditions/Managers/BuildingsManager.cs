/*
 * Keeps the Build widget of each available building in step with the player's resources.
 * SpawnObjects adds map objects to a list and DespawnObjects removes them. When resources are
 * given or spent, every object in the list is re-checked, and ObjectAvailableStateChanged
 * re-checks only the object it names. A check asks the session's ResourcesManager whether the
 * building can be built, then sends SetWidgetState to turn its Build widget on or off.
 */
using System.Collections.Generic;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Palette;
using LoadableContent.Expeditions.UI;
using WidgetsScreen = LoadableContent.Expeditions.UI.WidgetsScreen;

namespace Expeditions.Managers
{
    public class BuildingsManager : ExpeditionManagerBase
    {
        private ExpeditionSession _expeditionSession;
        /// <summary>
        /// Holds every spawned object, not only buildings; UpdateState does the filtering by type.
        /// </summary>
        private List<EEMapObject> _buildings = new List<EEMapObject>();
        
        public BuildingsManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
        }

        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case AnimateGiveResources _:
                case SpendResourcesCompleted _:
                    UpdateBuildings();
                    break;

                case ObjectAvailableStateChanged objectAvailableStateChanged:
                    UpdateState(objectAvailableStateChanged.MapObject);
                    break;

                case SpawnObjects spawnObjects:
                    _buildings.AddRange(spawnObjects.Elements);
                    break;

                case DespawnObjects despawnObjects:
                    foreach (var despawning in despawnObjects.Elements)
                    {
                        _buildings.Remove(despawning);
                    }
                    break;
            }

            // Returns true for every event, whether or not it was handled.
            return true;
        }

        private void UpdateBuildings()
        {
            foreach (var building in _buildings)
            {
                UpdateState(building);
            }
        }

        private void UpdateState(EEMapObject mapObject)
        {
            // Only Building and BlockingBuilding objects in the Available state get a Build widget
            // update; any other object is left as it is.
            if (mapObject.Specific != ObjectSpecificType.Building && mapObject.Specific != ObjectSpecificType.BlockingBuilding)
            {
                return;
            }

            if (mapObject.State != MapObjectStateType.Available)
            {
                return;
            }

            var canBuild = _expeditionSession.ResourcesManager.IsBuildReady(mapObject);

            _expeditionSession.SendEvent(new SetWidgetState(mapObject.Uid, WidgetsScreen.WidgetType.Build, canBuild, string.Empty));
        }

        public void Init()
        {
            
        }

        public override void Dispose()
        {
            // After Dispose the list is null, so no more events may reach this manager.
            _expeditionSession = null;
            
            _buildings.Clear();
            _buildings = null;
        }
    }
}
