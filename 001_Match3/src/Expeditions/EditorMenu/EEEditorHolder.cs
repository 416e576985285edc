/*
 * Unity component that builds the map editor in Awake. It creates the editor from the serialized
 * camera, menu and map view, then clears the three grids. Next it initializes and loads an empty
 * 1x1 map, switches the camera to editor mode with fixed ±100 bounds, and finally initializes the
 * menu. The static instance follows whichever holder was last enabled, and Update forwards each
 * frame to the editor.
 */
using Expeditions.Camera;
using Expeditions.Map;
using Expeditions.Tools;
using UnityEngine;

namespace Expeditions.EditorMenu
{
    public class EEEditorHolder : MonoBehaviour
    {
        public static EEEditorHolder instance;
        
        public ExpeditionsEditorCamera expeditionsEditorCamera;
        public EEEditor Editor;
        public EEMapHolder MapView;
        public EEEditorMenu Menu;

        private void Awake()
        {
            instance = this;
            Application.targetFrameRate = 60;

            Editor = new EEEditor
            {
                ExpeditionsEditorCamera = expeditionsEditorCamera,
                Menu = Menu,
                MapView = MapView
            };

            MapView.Grid.Clear();
            MapView.GizmosGrid.Clear();
            MapView.GizmosGridBig.Clear();

            var data = new EEMapData
            {
                GridData = new GridData(1, 1),
                Objects = new System.Collections.Generic.List<EEMapObject>()
            };

            MapView.Init(data);
            MapView.Load(data);
            MapView.CameraBehaviour.AsEditor();
            var camera = MapView.CameraBehaviour.Camera;
            camera.GetMinX = () => -100f;
            camera.GetMinY = () => -100f;
            camera.GetMaxX = () => 100f;
            camera.GetMaxY = () => 100f;
            // Menu initialization comes last, so every panel receives an editor whose map view
            // already holds the loaded map.
            Menu.Initialize(Editor);
        }

        private void Update() => Editor?.Update();

        public void SetState(bool state)
        {
            // Hiding scales the holder to zero rather than deactivating it, so its Update keeps
            // driving the editor.
            transform.localScale = state ? Vector3.one : Vector3.zero;
            expeditionsEditorCamera.ExpeditionsCamera.gameObject.SetActive(state);
        }

        private void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            instance = null;
        }
    }
}
