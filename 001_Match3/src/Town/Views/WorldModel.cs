using Town.Buildings;

namespace Town.Views
{
    /// <summary>What a world shows: the buildings before the current one opened, the current one open, the rest closed.</summary>
    public class WorldModel
    {
        public readonly int CurrentBuilding;

        public WorldModel(int currentBuilding)
        {
            CurrentBuilding = currentBuilding;
        }

        public BuildingState GetState(int buildingIndex)
        {
            if (buildingIndex < CurrentBuilding)
                return BuildingState.Opened;
            return buildingIndex == CurrentBuilding ? BuildingState.Open : BuildingState.Closed;
        }
    }
}
