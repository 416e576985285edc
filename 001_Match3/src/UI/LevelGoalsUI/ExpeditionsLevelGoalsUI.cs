using LoadableContent.Expeditions;
using UI.Core.Popup;
using UI.Modules.LevelGoals;

namespace UI.LevelGoalsUI
{
    /// <summary>The goals of the expedition level being started.</summary>
    public class ExpeditionsLevelGoalsUI : ExpeditionsPopup
    {
        public LevelGoalsViewComponent LevelGoals;

        public override void Initialize(ExpeditionModel model)
        {
            base.Initialize(model);
            LevelGoals.Set(LevelGoalsUI.GetGoals());
        }
    }
}
