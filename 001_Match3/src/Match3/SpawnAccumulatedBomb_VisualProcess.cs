/*
 * Flies an effect from the accumulated-bomb icon in the main UI to the target cell. Both end
 * points are computed once, in the constructor. On enter, the effect is taken from the cache and
 * parented to the UI. Each update moves it along a straight line by the process progress. On exit
 * it snaps to the target, refreshes the task progress and starts a highlight process with false
 * for the cell.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class SpawnAccumulatedBomb_VisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI _mainUi;
        private GameObject _flyGo;

        private readonly Cell _targetCell;

        private readonly Vector2 _startPos;
        private readonly Vector2 _endPos;

        private bool _soundPlayed;

        public SpawnAccumulatedBomb_VisualProcess(Cell targetCell, int duration) : base(duration)
        {
            _targetCell = targetCell;
            
            _mainUi = UiManager.GetUI<Match3MainUI>();
            _startPos = _mainUi.GetAccumulatedBombIconPosition();

            // The cell goes from world space to screen space through the main camera, then into
            // the UI rectangle's local space through the UI camera, then to world space through
            // the UI transform, so _endPos matches _startPos's UI space.
            Vector3 cellWorldPosition = Match3Utils.GridToWorld(_targetCell.Pos.X, _targetCell.Pos.Y, 0f);
            Vector2 cellScreenPosition = Camera.main.WorldToScreenPoint(cellWorldPosition);
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainUi.transform as RectTransform, cellScreenPosition, _mainUi.camera, out Vector2 cellLocalPosition);
            _endPos = _mainUi.transform.TransformPoint(cellLocalPosition);

            _soundPlayed = false;
        }

        protected sealed override void DoOnEnter()
        {
            _flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(Utils.Constants.AccumulatedBombSpawnFlyFx);
            
            _flyGo.transform.SetParent(_mainUi.transform);
            _flyGo.transform.localScale = Vector3.one * _mainUi.CanvasScale;
            _flyGo.transform.position = _startPos;
            
            _flyGo.GetComponent<ReusableFxTimed>().Play(2f);
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.rainbow);
        }

        public sealed override void OnUpdate()
        {
            // Vector2.Lerp clamps progress to the range 0 to 1, so at 0.5 the effect sits halfway
            // between the two points. Assigning a Vector2 sets z to 0.
            _flyGo.transform.position = Vector2.Lerp(_startPos, _endPos, Progress);
        }

        public sealed override void OnExit()
        {
            // This snaps the effect to the exact target whatever the last progress value was.
            _flyGo.transform.position = _endPos;
            _mainUi.UpdateAllTasksProgress();
            
            M3Core.Instance.ProcessManager.StartLogicProcess(new HighlightCell_LogicProcess(_targetCell, false));
        }
    }
}
