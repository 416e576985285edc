/*
 * Editor tool that shows the object settings panel while selected. Each left click looks up the
 * object at the clicked cell on the Main layer, or on the Hidden layer while Left Shift is held.
 * It passes the result, which may be null, to the panel and marks that object's cells in blue.
 * Deselecting hides the panel and clears the gizmos.
 */
using UnityEngine;
using Expeditions.Map;

namespace Expeditions.Tools
{
    public class ObjectSettingsTool : EEToolBase
    {
        public override void Initialize()
        {
            base.Initialize();
            Editor.Menu.ObjectSettingsPanel.gameObject.SetActive(true);
        }

        public override void OnDeselectTool()
        {
            base.OnDeselectTool();
            Editor.Menu.ObjectSettingsPanel.gameObject.SetActive(false);
            Editor.MapView.GizmosGrid.CleanMatrix();
        }

        public override void UpdateTool()
        {
            base.UpdateTool();
            if (Editor.ExpeditionsEditorCamera.LeftClicked != null)
            {
                var position = Editor.ExpeditionsEditorCamera.LeftClicked.ClickedGridElement();
                var mapObject = Editor.MapView.Map.Get(GetSelectedLayer(), position);
                Editor.Menu.ObjectSettingsPanel.Set(mapObject);
                // A click on an empty cell sends null to the panel and leaves the previous
                // highlight in place.
                if (mapObject != null) Colorize(mapObject);
            }
        }

        void Colorize(EEMapObject mapObject)
        {
            // Clears the old highlight first, so only one object is marked at a time.
            Editor.MapView.GizmosGrid.CleanMatrix();
            foreach (var gridPosition in Editor.MapView.Map.Get(mapObject))
                Editor.MapView.GizmosGrid.SetColor(gridPosition, Color.blue);
        }
        
        MapLayer GetSelectedLayer() => Input.GetKey(KeyCode.LeftShift) ? MapLayer.Hidden : MapLayer.Main;
    }
}
