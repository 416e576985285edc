/*
 * Reset state that hides each assigned state indicator, resets the wheel tint to white, and shows
 * the normal close button instead of the disabled one. It then switches the FSM to Acceleration
 * from within its own OnEnter, so Init is left as soon as it is entered. Its Update, OnExit and
 * dark veil handlers do nothing.
 */
using UnityEngine;

namespace UI.FortuneWheelUI.States
{
    public class Init : FortuneWheelState
    {
        public Init(FortuneWheelData data) : base(data)
        {
        }

        public override void OnEnter()
        {
            if (Data.Window.StateSpinning != null)
            {
                Data.Window.StateSpinning.SetActive(false);
            }

            if (Data.Window.StateDeceleration != null)
            {
                Data.Window.StateDeceleration.SetActive(false);
            }

            if (Data.Window.StateStopped != null)
            {
                Data.Window.StateStopped.SetActive(false);
            }

            // Resetting here means every spin starts untinted, whatever tint the wheel had before.
            Data.Window.WheelTint.SetColor(Color.white);
            Data.Window.CloseButtonNormal.SetActive(true);
            Data.Window.CloseButtonDisabled.SetActive(false);
            Data.Window.Fsm.SetState(new Acceleration(Data));
        }

        public override void OnExit()
        {
        }

        public override void Update()
        {
        }

        public override void OnDarkVeilClick()
        {
        }
    }
}
