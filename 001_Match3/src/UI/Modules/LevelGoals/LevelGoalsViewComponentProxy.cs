using Weldavo.Core.ComponentProxy;

namespace UI.Modules.LevelGoals
{
    public class LevelGoalsViewComponentProxy : ComponentProxy<LevelGoalsViewComponent>
    {
    }
}
