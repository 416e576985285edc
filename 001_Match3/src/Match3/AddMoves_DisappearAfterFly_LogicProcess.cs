/*
 * Second stage of the flying extra-moves reward. After a 0.2 s timer the logic step credits the
 * moves to the turn counter. Over the same time the visual stops the flying object and shrinks it
 * uniformly from its current size to zero. It then returns the object to the cache and highlights
 * the moves counter.
 */
using UnityEngine;

namespace Match3
{
    public class AddMoves_DisappearAfterFly_LogicProcess : LogicProcessBase
    {
        private readonly ReusableFxGoal _flyObject;
        private readonly int _addValue;
        public AddMoves_DisappearAfterFly_LogicProcess(ReusableFxGoal flyObject, int addValue)
        {
            _flyObject = flyObject;
            _addValue = addValue;
            SetTimer(0.2f);
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            // Moves are credited here, at the end of the shrink, not when the fly stage finishes.
            M3Core.Instance.TurnsManager.OnMoveAdded(_addValue);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new AddMoves_DisappearAfterFly_VisualProcess(_flyObject, ProcessTimer.Duration);
        }
    }
    
    public class AddMoves_DisappearAfterFly_VisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI _mainUi;
        private readonly ReusableFxGoal _flyObject;
        private float _disappearStartScale;

        public AddMoves_DisappearAfterFly_VisualProcess(ReusableFxGoal flyObject, int duration) : base(duration)
        {
            _flyObject = flyObject;
            _mainUi = UiManager.GetUI<Match3MainUI>();
        }

        protected override void DoOnEnter()
        {
            // Only the x scale is read, because the shrink sets all three axes to the same value.
            _disappearStartScale = _flyObject.transform.localScale.x;
            _flyObject.Stop();
        }

        public override void OnUpdate()
        {
            // Linear shrink: starting from a scale of 1.2, progress 0.5 gives 0.6, and progress 1
            // gives 0.
            _flyObject.transform.localScale = Vector3.one * Mathf.Lerp(_disappearStartScale, 0, Progress);
        }

        public override void OnExit()
        {
            // The object goes back to the cache here, so nothing may touch it after this process
            // exits.
            _flyObject.ReturnToCache();
            _mainUi.HighlightMoves();
        }
    }
}
