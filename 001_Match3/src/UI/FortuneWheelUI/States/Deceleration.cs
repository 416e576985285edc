/*
 * Stopping state, entered from the stop click. It disables physical closing, shows the
 * deceleration indicator, swaps in the disabled close button, and asks the rotator to stop on
 * Window.Data.RewardIndex. When the rotator reports that it has stopped, the FSM moves to Stopped
 * and the completion callback is passed along. While in this state, the LED speed follows the
 * wheel speed every frame.
 */
using System;
using UnityEngine;

namespace UI.FortuneWheelUI.States
{
    public class Deceleration : FortuneWheelState
    {
        private readonly FortuneWheelData _data;
        private readonly Action _completed;

        public Deceleration(FortuneWheelData data, Action completed) : base(data)
        {
            _data = data;
            _completed = completed;
        }

        public override void OnEnter()
        {
            Data.Window.SetPhysicalClosable(false);
            if (_data.Window.StateDeceleration != null)
            {
                _data.Window.StateDeceleration.gameObject.SetActive(true);
            }

            _data.Window.CloseButtonNormal.SetActive(false);
            _data.Window.CloseButtonDisabled.SetActive(true);

            // Window.Data must be set here; OnStopClick fills it before entering this state.
            _data.Window.WheelRotator.StopRotation(_data.Window.Data.RewardIndex, () =>
            {
                _data.Window.Fsm.SetState(new Stopped(_data, _completed));
            });
        }

        public override void OnExit()
        {
            if (_data.Window.StateDeceleration != null)
            {
                _data.Window.StateDeceleration.gameObject.SetActive(false);
            }

            // LEDs stop when this state is left, whichever state comes next.
            _data.Window.LedsAnimator.Stop();
        }

        public override void Update()
        {
            // Speed per frame divided by max speed and by deltaTime. For example, 4.6 / 460 / 0.01
            // gives 1, and half that wheel speed gives 0.5.
            _data.Window.LedsAnimator.Speed = _data.Window.WheelRotator.WheelSpeedPreDeltaTime /
                                              _data.Window.WheelRotator.Data.MaxWheelRollingSpeed / Time.deltaTime;
        }

        /// <summary>
        /// Clicks on the dark veil are ignored while the wheel slows down.
        /// </summary>
        public override void OnDarkVeilClick()
        {
        }
    }
}
