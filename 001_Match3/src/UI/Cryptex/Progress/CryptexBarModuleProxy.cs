/*
 * Proxy that calls Create before first using its CryptexBarModule and activates it. It forwards
 * initialisation with animate and change defaulting to false, then shows the info button only when
 * ShowInfoButton is set.
 */
using System;
using Welrafen.MCMU.GD;
using LoadableContent.Logic;
using Weldavo.Core;
using Weldavo.Core.ComponentProxy;
using LoadableContent.CryptexGD;

namespace UI.Cryptex.Progress
{
    public class CryptexBarModuleProxy : ComponentProxyManual<CryptexBarModule>
    {
        public bool ShowInfoButton;

        public void Initialize(GameSession gameSession, CryptexModel model, WindowUIBase window, bool animate = false, bool change = false)
        {
            Create();
            gameObject.SetActive(true);
            Component.Initialize(gameSession, model, window, animate, change);
            if (Component.InfoButton != null)
            {
                Component.InfoButton.SetActive(ShowInfoButton);
            }
        }
    }
}
