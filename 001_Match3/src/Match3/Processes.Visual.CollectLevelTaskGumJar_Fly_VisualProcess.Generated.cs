/*
 * Flies a collected level-task element from a grid cell to the task's icon in the UI. In the first
 * half of the progress the element grows from zero scale while moving slightly down. In the second
 * half it moves along a speed curve and fades by an alpha curve. Exit returns it to the cache and
 * updates the task progress shown.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class CollectLevelTaskGumJar_Fly_VisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI _mainUi;
        private GameObject _flyGo;
        private readonly LevelTaskProgressBase _task;
        private readonly Vector3 _startPos;
        private readonly Vector3 _startPosAfterSpawn;
        private readonly string _flyPrefab;
        private readonly Vector3 _endPos;
        private readonly string _soundToPlayOnArrive;
        private SpriteRenderer _renderer;
        private Color _curColor;
        private bool _arriveSoundPlayed;

        public CollectLevelTaskGumJar_Fly_VisualProcess(LevelTaskProgressBase task, IPoint startPos, string flyPrefab, string soundToPlayOnArrive, int duration) : base(duration)
        {
            _task = task;
            _mainUi = UiManager.GetUI<Match3MainUI>(false);
            _flyPrefab = flyPrefab;
            _soundToPlayOnArrive = soundToPlayOnArrive;

            // Board positions go through the main camera's screen space into the effects camera's
            // world space at depth 10. The element is parented to the effects camera, so it lines
            // up with the board.
            Vector3 worldPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0f);
            worldPos.y -= 0.4f;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            screenPos.z = 10f;
            _startPos = _mainUi.effectsCamera.ScreenToWorldPoint(screenPos);

            // The icon position is in the UI camera's world space, so that camera does the screen
            // conversion.
            Vector3 iconScreenPos = _mainUi.camera.WorldToScreenPoint(_mainUi.GetTaskIconPosition(_task));
            iconScreenPos.z = 10f;
            _endPos = _mainUi.effectsCamera.ScreenToWorldPoint(iconScreenPos);

            // worldPos was already lowered by 0.4, so the post-spawn point sits 0.7 below the cell
            // and 0.3 below the start.
            worldPos.y -= 0.3f;
            screenPos = Camera.main.WorldToScreenPoint(worldPos);
            screenPos.z = 10f;
            _startPosAfterSpawn = _mainUi.effectsCamera.ScreenToWorldPoint(screenPos);
        }

        protected override void DoOnEnter()
        {
            _flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(_flyPrefab);
            _flyGo.transform.SetParent(_mainUi.effectsCamera.transform);
            _flyGo.transform.localScale = Vector3.zero;
            _flyGo.transform.position = _startPos;
            _flyGo.GetComponent<ReusableFxBase>().Play(1f);
            _renderer = _flyGo.GetComponent<SpriteRenderer>();
            _curColor = Color.white;
            _renderer.color = _curColor;
        }

        public override void OnUpdate()
        {
            if (Progress < 0.5f)
            {
                // Example: Progress 0.25 gives spawnProgress 0.5, so the element is at half scale
                // and halfway to the post-spawn point.
                float spawnProgress = Progress / 0.5f;
                _flyGo.transform.localScale = Vector3.one * M3Core.Instance._mainUi.CanvasScale * Mathf.Lerp(0f, 1f, spawnProgress);
                _flyGo.transform.position = Vector3.Lerp(_startPos, _startPosAfterSpawn, spawnProgress);
                return;
            }

            // Remaps progress 0.5..1 to 0..1. For example, Progress 0.75 gives 0.5.
            float flyProgress = (Progress - 0.5f) / 0.5f;
            float moveFactor = Utils.Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(flyProgress);
            _flyGo.transform.position = Vector3.Lerp(_startPosAfterSpawn, _endPos, moveFactor);
            _curColor.a = Utils.Constants.Instance.LevelTask_FlyElement_Alpha.Evaluate(flyProgress);
            _renderer.color = _curColor;
            _flyGo.transform.localScale = Vector3.one * M3Core.Instance._mainUi.CanvasScale;
        }

        public override void OnExit()
        {
            _flyGo.GetComponent<ReusableObject>().ReturnToCache();
            _mainUi.UpdateTaskProgress(_task, true);
        }
    }
}
