/*
 * Holds fortune wheel data: a day streak starting at 1, current and used scenario ids, tick stamps
 * and a tutorial flag.
 */
using System.Collections.Generic;

public class FortuneWheelState
{
    public int DayInARow = 1;
    public string CurrentScenario;
    public List<string> UsedScenarios = new List<string>();
    public long ScenarioGenerationDataTick;
    public long LastDayInTicks;
    public bool TutorialCompleteState;

    public FortuneWheelState(string scenarioId)
    {
        CurrentScenario = scenarioId;
    }
}
