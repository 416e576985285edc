/*
 * Runs an expedition in the scene. Load shows the widgets screen and loads the map. It then builds
 * an ExpeditionSession over the map view, data and resources, fetches the HUD, and optionally
 * initializes the HUD with the model and session. LateUpdate ticks the session once one exists.
 * Ctrl+F10 loads the editor scene on first use and toggles between game and editor. In the Unity
 * editor, Space toggles the gizmo grids while no editor instance exists.
 */
using Expeditions.EditorMenu;
using Expeditions.Managers;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI;
using LoadableContent.Expeditions.UI.WidgetsScreen;
using Sirenix.OdinInspector;
using UI;
using UI.TownCheatUI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Expeditions.Map
{
    public class ExpeditionHolder : MonoBehaviour
    {
        private EEEditorHolder _editorHolder;
        private bool _editorState;

        public ExpeditionSession expeditionSession;

        public EEMapHolder MapHolder;
        public WidgetsScreenUI WidgetsScreen;

        private ExpeditionModel _model;

        [Button, HideInEditorMode]
        public void Load(ExpeditionModel model, System.Action hudCallback = null, bool initialize = true)
        {
            _model = model;
			
            WidgetsScreen.gameObject.SetActive(true);
			
            MapHolder.Load();

            // MapHolder.Load has just rebuilt Map, so the session gets the fresh map data.
            expeditionSession = new ExpeditionSession(model)
            {
                MapView = MapHolder, 
                MapData = MapHolder.Map.Data,
                MapResources = MapHolder.MapResources, 
                WidgetsScreen = WidgetsScreen
            };
            expeditionSession.Init();

            // The HUD arrives through a callback. hudCallback runs after Show, SetVisibility and
            // the optional Initialize.
            _model.UIHelper.GetHUDUI(ui => 
            {
                ui.Show();
                ui.SetVisibility(true);
                
                if (initialize)
                {
                    ui.Initialize(_model, expeditionSession);
                }
                
                hudCallback?.Invoke();
            });
        }

        public void Clear()
        {
            MapHolder.Grid.Clear();
        }
        

        private void LateUpdate()
        {
            expeditionSession?.Update();
        }

        private void Update()
        {
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F10))
            {
                LoadEditor(() =>
                {
                    _editorState = !_editorState;

                    // Game and editor always get opposite states: while the editor flag is true,
                    // the game is hidden and the editor shown.
                    SetState(!_editorState);
                    _editorHolder.SetState(_editorState);

                    if (!_editorState)
                    {
                        // Leaving the editor resets the model and clears the map. The full Load
                        // then runs one frame later.
                        _model.Reset();
                        MapHolder.Clear();

                        Observable.NextFrame()
                            .Subscribe(unit =>
                            {
                                Load(_model);
                            });
                    }
                });
            }
			
            if(Application.isEditor)
            {
                if (EEEditorHolder.instance == null)
                {
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        var visible = !MapHolder.GizmosGrid.gameObject.activeSelf;

                        // The first Space press builds the gizmo grids from the current map data
                        // and forces them visible, whatever their active flag was.
                        if (!MapHolder.GizmosGrid.IsInitialized)
                        {
                            visible = true;
                            MapHolder.InitGizmosGrids(MapHolder.Map.Data);
                        }


                        // Both grids share one visibility flag, so the small and big grids always
                        // toggle together.
                        MapHolder.GizmosGrid.gameObject.SetActive(visible);
                        MapHolder.GizmosGridBig.gameObject.SetActive(visible);
                    }
                }
            }
        }
		
        /// <summary>
        /// The editor scene is loaded additively, and its holder is searched for on the next frame,
        /// after the scene has come in. Later calls reuse the cached holder and run the callback at
        /// once.
        /// </summary>
        private void LoadEditor(System.Action callback)
        {
            if (_editorHolder != null)
            {
                callback?.Invoke();
                return;
            }

            SceneManager.LoadScene("ExpeditionsEditorScene", LoadSceneMode.Additive);

            Observable.NextFrame()
                .Subscribe(unit =>
                {
                    _editorHolder = FindObjectOfType<EEEditorHolder>();
                    callback?.Invoke();
                });
        }
		
        private void SetState(bool state)
        {
            // The game is hidden by scaling this transform to zero and deactivating the camera
            // object. The widgets screen is cleared on every switch.
            transform.localScale = state ? Vector3.one : Vector3.zero;
            MapHolder.CameraBehaviour.Camera.gameObject.SetActive(state);
			
            SetUIState<ExpeditionsHUD>(state);
            SetUIState<TownCheatUI>(state);

            WidgetsScreen.Clear();
        }

        private static void SetUIState<T>(bool state) where T : ScreenUIBase
        {
            var ui = UiManager.GetUI<T>(false);

            // A UI that UiManager does not return is skipped.
            if (ui == null)
                return;

            ui.gameObject.SetActive(state);
        }
    }
}
