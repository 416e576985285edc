using System.Collections.Generic;
using Weldavo.Core;

namespace UI.Modules.LevelGoals
{
    /// <summary>The goals of a level, one view per model in order.</summary>
    public class LevelGoalsViewComponent : ListView<LevelGoalView>
    {
        public void Set(List<LevelGoalModel> models)
        {
            Set(models, (model, index, view) => view.Set(model));
        }

        public void Initialize(List<LevelGoalModel> models)
        {
            Set(models);
        }

        public void Spawn(List<LevelGoalModel> models)
        {
            Set(models);
        }
    }
}
