/*
 * Quest activation conditions, from QuestComplete at 1 to BuildingAvailable at 3.
 */
namespace Welrafen.MCMU.GD {
    public enum QuestActivateConditionType {
        QuestComplete = 1,
        CutsceneComplete,
        BuildingAvailable
    }
}
