/*
 * First stage of the flying extra-moves reward. The object flies from a board cell to the moves
 * counter in the main UI. Flight time grows with the grid distance from the cell to the fixed
 * point (-3, 5), at 30 cells per second. On exit the logic step starts the disappear stage, which
 * is the stage that credits the moves. The visual reparents the object under the main UI, places
 * it at the cell's position mapped into UI-camera space, plays its idle animation, and moves it
 * along a speed curve to the moves position.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class AddMoves_FlyAfterIdle_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _pos;
        private readonly ReusableFxGoal _flyObject;
        private readonly int _addValue;
        
        public AddMoves_FlyAfterIdle_LogicProcess(IPoint pos, ReusableFxGoal flyObject, int addValue)
        {
            _pos = pos;
            _flyObject = flyObject;
            _addValue = addValue;
            var distance = IPoint.Distance(pos, new IPoint(-3, 5));
            // For example, a distance of 6 gives a 0.2 s flight, and a distance of 15 gives 0.5 s.
            SetTimer(distance / 30f);
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            // The moves are not added here; they are added by the chained disappear stage when it
            // exits.
            M3Core.Instance.ProcessManager.StartLogicProcess(new AddMoves_DisappearAfterFly_LogicProcess(_flyObject,_addValue));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new AddMoves_FlyAfterIdle_VisualProcess(_pos, _flyObject, ProcessTimer.Duration);
        }
    }

    public class AddMoves_FlyAfterIdle_VisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI _mainUi;
        private readonly Vector2 _startPos;
        private readonly ReusableFxGoal _flyObject;
        private readonly Vector2 _endPos;

        public AddMoves_FlyAfterIdle_VisualProcess(IPoint startPos, ReusableFxGoal flyObject, int duration) : base(
            duration)
        {
            _mainUi = UiManager.GetUI<Match3MainUI>();
            _flyObject = flyObject;
            var worldPos = Match3Utils.GridToWorld(startPos.X, startPos.Y);
            var pos = Camera.main.WorldToScreenPoint(worldPos);
            _startPos = _mainUi.camera.ScreenToWorldPoint(pos);
            _endPos = _mainUi.GetMovesPosition();
        }

        protected override void DoOnEnter()
        {
            // Reparenting under the UI and resetting scale means later position writes are in UI
            // space, whatever the object held before.
            _flyObject.transform.SetParent(_mainUi.transform);
            _flyObject.transform.localScale = Vector3.one;
            _flyObject.transform.position = _startPos;
            _flyObject.PlayIdle();

        }

        public override void OnUpdate()
        {
            // The constant curve remaps linear progress, so the flight can ease in or out while
            // still starting at the cell and ending at the moves counter.
            var progress = Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(Progress);
            _flyObject.transform.position = Vector2.Lerp(_startPos, _endPos, progress);
        }

        public override void OnExit()
        {
            // Snaps exactly onto the target in case the last update stopped short of progress 1.
            _flyObject.transform.position = _endPos;
        }
    }
}
