/*
 * Debug buttons that open the comics player for a world and then hide the debug menu. The name is
 * one-based while the index is zero-based, so index 0 becomes "World_1".
 */
using Events.UIEvents;
using Events.UIEvents.Town;

namespace UI.Common.DebugMenu
{
    public class ComicsDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void Initial()
        {
            ShowComics(0);
        }

        [UIAction]
        public void ShowComicsOfWorld(int worldIndex)
        {
            ShowComics(worldIndex);
        }

        private void ShowComics(int worldIndex)
        {
            UIEventManager.OnEvent(new OpenComicsPlayerUIEvent(worldIndex, $"World_{worldIndex + 1}", null, null));
            HideWindow();
        }
    }
}
