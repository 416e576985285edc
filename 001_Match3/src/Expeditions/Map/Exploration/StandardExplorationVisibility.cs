/*
 * Destructibles and blockers always block exploration, but a blocking building blocks only until
 * it is completed. The building's state comes from the building manager passed to the constructor,
 * looked up by the map object's Uid. Every other object specific type lets exploration through.
 */
using Expeditions.Palette;

namespace Expeditions.Map.Exploration
{
    public class StandardExplorationVisibility : IExplorationVisibility
    {
        private readonly LoadableContent.Expeditions.Objects.Buildings.BuildingObjectsManager _buildingObjectsManager;

        public StandardExplorationVisibility(LoadableContent.Expeditions.Objects.Buildings.BuildingObjectsManager buildingObjectsManager)
        {
            _buildingObjectsManager = buildingObjectsManager;
        }

        public bool IsBlocksExploration(EEMapObject mapObject)
        {
            switch (mapObject.Specific)
            {
                case ObjectSpecificType.Destructible:
                case ObjectSpecificType.Blocker:
                    return true;
                case ObjectSpecificType.BlockingBuilding:
                    // A building must be registered under the object's Uid, because the looked-up
                    // result is read directly.
                    var buildingObject = _buildingObjectsManager.Get(mapObject.Uid);
                    return !buildingObject.Completed;
                default:
                    return false;
            }
        }
    }
}
