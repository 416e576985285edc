/*
 * Lowers a wall's level by one. The process lasts as long as the wall's destroy animation for its
 * current level, and the visual plays that animation for the old level.
 */
#nullable enable

namespace Match3
{
    public class DecrementWallLevel_LogicProcess : LogicProcessBase
    {
        private readonly Wall _model;
        private int _oldLevel;

        public DecrementWallLevel_LogicProcess(Wall model)
        {
            _model = model;
            float duration = 0.5f;
            // A wall with no game object keeps the 0.5-second default. The duration is read from
            // the level before the decrement, because the decrement happens only in DoOnEnter.
            if (_model.GameObject != null)
            {
                duration = _model.GameObject.GetComponent<WallObjectLinker>().GetDestroyDuration(_model.level);
            }
            SetTimer(duration);
        }

        protected override void DoOnEnter()
        {
            _oldLevel = _model.level;
            _model.level = _model.level - 1;
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new DecrementWallLevel_VisualProcess(_model.GameObject, _oldLevel, ProcessTimer.Duration);
        }
    }
}
