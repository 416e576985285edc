/*
 * Quest kinds: create objects, destroy objects, or explore cells, numbered 0 to 2.
 */
namespace Expeditions.Narrative.Quests
{
    public enum QuestType
    {
        CreateObjects,
        DestroyObjects,
        CellsExploration
    }
}
