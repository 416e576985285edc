/*
 * Screen type with no behaviour of its own beyond what ScreenUIBase provides.
 */
using UnityEngine;

namespace UI.OverlayScreenUI
{
    public class OverlayScreenUI : ScreenUIBase
    {
        
    }
}
