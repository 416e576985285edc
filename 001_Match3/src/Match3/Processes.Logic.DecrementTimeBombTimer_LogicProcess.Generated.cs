/*
 * Counts a time bomb's timer down by one at once. When the timer reaches zero or below, it tells
 * the time-bomb manager to update its exploded state, and it shows the new value.
 */
#nullable enable

namespace Match3
{
    public class DecrementTimeBombTimer_LogicProcess : ImmidiateProcessBase
    {
        private readonly ChipModelTimeBomb _model;

        public DecrementTimeBombTimer_LogicProcess(ChipModelTimeBomb model)
        {
            _model = model;
        }

        protected override void DoOnEnter()
        {
            _model.DecrementTimer();
            if (_model.Timer <= 0)
            {
                M3Core.Instance.TimeBombManager.UpdateHasExploded();
            }
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // Reads _model.Timer when the visual is made, so after entry this is the decremented
            // value.
            return new DecrementTimeBombTimer_VisualProcess(_model.GameObject, _model.Timer);
        }
    }
}
