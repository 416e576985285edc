/*
 * Button that switches the debug menu view to its target panel. In the editor, OnValidate fills in
 * the view from the root hierarchy and the button from children when they are unassigned. Awake
 * removes any existing click listeners, leaving only the SetPanel call.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    public class DebugMenuButton : MonoBehaviour
    {
        public Button Button;
        public DebugMenuView View;
        public DebugMenuPanel TargetPanel;

        private void OnValidate()
        {
            if (View == null) View = transform.root.GetComponentInChildren<DebugMenuView>();
            if (Button == null) Button = GetComponentInChildren<Button>();            
        }

        private void Awake()
        {
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() =>
            {
                View.SetPanel(TargetPanel);
            });
        }
    }
}
