/*
 * Lets a component decide whether a given map object blocks exploration.
 */
namespace Expeditions.Map.Exploration
{
    public interface IExplorationVisibility
    {
        bool IsBlocksExploration(EEMapObject mapObject);
    }
}
