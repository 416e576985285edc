/*
 * Serializable data for a level list view: goal models plus From and Current level numbers, both
 * starting at 1.
 */
using Welrafen.MCMU.GD;
using System.Collections.Generic;
using UI.Modules.LevelGoals;

namespace UI.ExitLevelUI.SelectLevelUI
{
    [System.Serializable]
    public class LevelsViewData
    {
        public List<LevelGoalModel> Models;
        public int From = 1;
        public int Current = 1;
    }
}
