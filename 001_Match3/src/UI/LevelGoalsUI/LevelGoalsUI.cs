using System.Collections.Generic;
using Match3;
using UI.Modules.LevelGoals;
using Weldavo.Core.Extensions;

namespace UI.LevelGoalsUI
{
    /// <summary>The goals of the level being started, shown before the first move.</summary>
    public class LevelGoalsUI : WindowUIBase
    {
        public LevelGoalsViewComponentProxy LevelGoals;

        public override WindowUIBase Initialize()
        {
            base.Initialize();
            LevelGoals.Component.Set(GetGoals());
            return this;
        }

        /// <summary>Each task of the current level, in the HUD's order, with the amount it asks for.</summary>
        public static List<LevelGoalModel> GetGoals()
        {
            return M3Core.Instance.LevelTasksProgress.GetSortedTasks().Select((task, i) =>
            {
                var data = task.TaskData;
                return new LevelGoalModel(LevelTaskIconsMap.GetIconId(data.Type, data.BonusType, data.Color),
                    task.Amount.ToString(), task.IsComplete());
            }).ToList();
        }
    }
}
