/*
 * Editor tool that only shows the settings panel while selected and hides it when deselected; it
 * adds no per-frame behavior of its own.
 */
using UnityEngine;
using Expeditions.Commands;
using Expeditions.Resources;
using Expeditions.Map;
using Expeditions.Map.Exploration;

namespace Expeditions.Tools
{
    public class SettingsTool : EEToolBase
    {
        public override void Initialize()
        {
            base.Initialize();
            Editor.Menu.SettingsPanel.gameObject.SetActive(true);
        }

        public override void OnDeselectTool()
        {
            base.OnDeselectTool();
            Editor.Menu.SettingsPanel.gameObject.SetActive(false);
        }
    }
}
