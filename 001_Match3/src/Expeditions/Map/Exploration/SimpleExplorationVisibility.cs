/*
 * Destructibles, blockers and blocking buildings always block exploration, whatever their state,
 * and every other object specific type lets it through.
 */
namespace Expeditions.Map.Exploration
{
    public class SimpleExplorationVisibility : IExplorationVisibility
    {
        public bool IsBlocksExploration(EEMapObject mapObject)
        {
            switch (mapObject.Specific)
            {
                case Expeditions.Palette.ObjectSpecificType.Destructible:
                case Expeditions.Palette.ObjectSpecificType.Blocker:
                case Expeditions.Palette.ObjectSpecificType.BlockingBuilding:
                    return true;
                default:
                    return false;
            }
        }
    }
}
