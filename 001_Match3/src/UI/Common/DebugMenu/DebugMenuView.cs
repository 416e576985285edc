/*
 * Hosts the debug panels and shows one at a time. Initialize gives each panel the session and
 * initializes it. SetPanel activates only the chosen panel and initializes it again. The container
 * toggles with the backquote key or the Toggle button, and every frame each panel gets
 * OnPanelUpdate even while hidden.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    public class DebugMenuView : UiBase
    {
        public List<DebugMenuPanel> Panels;
        public Button Toggle;
        public GameObject Container;
        private DebugMenuPanel _selected;

        public void Initialize()
        {
            foreach (DebugMenuPanel panel in Panels)
            {
                panel.SetGameSession(GameSession);
                panel.Initialize();
            }
        }

        [Button]
        public void OnValidate()
        {
            // Replaces the list with the panels found among the children, inactive ones included.
            // List order follows the hierarchy, so Panels[0] is the first panel found.
            GetComponentsInChildren(true, Panels);
        }

        public void SetPanel(DebugMenuPanel panel)
        {
            foreach (DebugMenuPanel targetPanel in Panels)
            {
                // A panel that is not in the list, or null, leaves every panel hidden.
                bool state = targetPanel.Equals(panel);
                targetPanel.gameObject.SetActive(state);
                if (state)
                {
                    targetPanel.Initialize();
                }
            }

            _selected = panel;
        }

        public void HideAll()
        {
            SetActivity(false);
        }

        [UIAction]
        public void ToggleActivity()
        {
            SetActivity(!Container.activeSelf);
        }

        private void SetActivity(bool state)
        {
            Container.SetActive(state);
            Toggle.gameObject.SetActive(!state);
            // The first show or hide with nothing selected selects Panels[0], so at least one
            // panel must exist.
            if (_selected == null) SetPanel(Panels[0]);
            if (state)
            {
                // Opening runs the selected panel's Initialize again so its displays refresh;
                // closing does not.
                _selected.Initialize();
            }
        }

        protected virtual void Update()
        {
            foreach (DebugMenuPanel panel in Panels)
            {
                if (panel != null)
                {
                    panel.OnPanelUpdate();
                }
            }
            
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                ToggleActivity();
            }
        }
    }
}
