/*
 * Component proxy typed to LevelButtonComponent, with no added members.
 */
using Weldavo.Core.ComponentProxy;

namespace UI.ExitLevelUI.Common.Buttons.LevelButton
{
    public class LevelButtonComponentProxy : ComponentProxy<LevelButtonComponent>
    {
    }
}
