/*
 * Tutorial scenarios with explicit values; no member has 6, so Dynamite_Give is 7 and Delay is 9.
 */
namespace Expeditions.Tutorial
{
    public enum TutorialUniqScenario
    {
        None = 0,

        Quests = 1,

        Energy = 2,

        Building = 3,
        Building_2 = 4,

        GameCycle_1 = 5,
        
        Dynamite_Give = 7,
        Dynamite = 8,
        
        Delay = 9
    }
}
