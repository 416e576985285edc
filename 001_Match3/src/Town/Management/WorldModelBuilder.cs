using Town.Views;

namespace Town.Management
{
    /// <summary>Builds the model of a world from the index of the building being built in it.</summary>
    public class WorldModelBuilder
    {
        private readonly WorldView _worldView;

        public WorldModelBuilder(WorldView worldView)
        {
            _worldView = worldView;
        }

        /// <summary>The model for the given building; past the world's last building every building is opened.</summary>
        public WorldModel Build(int buildingIndex)
        {
            int count = _worldView != null ? _worldView.BuildingViews.List.Count : int.MaxValue;
            return new WorldModel(buildingIndex < count ? buildingIndex : count);
        }
    }
}
