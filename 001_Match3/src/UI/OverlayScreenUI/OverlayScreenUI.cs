using UI.Modules.OverlayManager;
using UnityEngine;

namespace UI.OverlayScreenUI
{
    public class OverlayScreenUI : ScreenUIBase
    {
        
    }
}
