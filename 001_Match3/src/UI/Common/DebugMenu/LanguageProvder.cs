/*
 * Per-button component that forwards its configured Language to the panel's Set when Set is
 * invoked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    class LanguageProvder : MonoBehaviour
    {
        public LanguageDebugPanel Panel;
        public Welrafen.MCMU.GD.Language Language;

        public void Set()
        {
            Panel.Set(Language);
        }
    }
}
