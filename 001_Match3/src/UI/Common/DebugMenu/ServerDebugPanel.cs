/*
 * Debug menu buttons that forward to the session's ManifestManager and Saviour services. The three
 * Mephisto actions carry [UIAction] and hide the window afterwards. The four Saviour methods carry
 * no attribute and leave the window open.
 */
using UnityEngine;

namespace UI.Common.DebugMenu
{
    public class ServerDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void MephistoInspect()
        {
            GameSession.ManifestManager.Inspect();
            HideWindow();
        }

        [UIAction]
        public void MephistoUpdate()
        {
            GameSession.ManifestManager.Load();
            HideWindow();
        }

        [UIAction]
        public void MephistoCleanup()
        {
            GameSession.ManifestManager.Cleanup();
            HideWindow();
        }

        public void SaviourUpload()
        {
            GameSession.Saviour.Upload();
        }
        
        public void SaviourEnable()
        {
            GameSession.Saviour.Enable();
        }
        
        public void SaviourDisable()
        {
            GameSession.Saviour.Disable();
        }
        
        public void SaviourDelete()
        {
            GameSession.Saviour.Delete();
        }
    }
}
