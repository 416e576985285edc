/*
 * Adds moves to the turn count after a one-second timer. The move count itself changes only in
 * DoOnExit. The visual maps the source cell into the main UI camera's space, and when it exits it
 * refreshes the moves display. Because the visual shares the logic duration, the display refresh
 * lines up with the count change.
 */
using UnityEngine;

namespace Match3
{
    public class AddMoveCount_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _startPos;
        private readonly int _addValue;

        public AddMoveCount_LogicProcess(IPoint startPos, int addValue)
        {
            _startPos = startPos;
            _addValue = addValue;
            // The added moves are credited only when this one-second timer runs out.
            SetTimer(1f);
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            M3Core.Instance.TurnsManager.OnMoveAdded(_addValue);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new AddMove_VisualProcess(_startPos, _addValue, ProcessTimer.Duration);
        }
    }


    public class AddMove_VisualProcess : VisualProcessBase
    {
        private readonly Vector2 _startScreenPos;

        private readonly Match3MainUI _match3MainUi;
        private readonly GameObject _go;

        public AddMove_VisualProcess(IPoint startPos, int addValue, int duration) : base(duration)
        {
            // The grid cell goes to world space, then to screen space through the main camera,
            // then to world space of the UI camera. A board position can then be used in UI
            // coordinates.
            var worldPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0f);
            _match3MainUi = UiManager.GetUI<Match3MainUI>();
            var pos = Camera.main.WorldToScreenPoint(worldPos);
            _startScreenPos = _match3MainUi.camera.ScreenToWorldPoint(pos);
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            // The visual refresh comes at the end of a visual that lasts as long as the logic
            // timer, which credits the moves on its exit.
            _match3MainUi.UpdateMovesCount();
        }
    }
}
