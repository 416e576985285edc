/*
 * Spinning state, entered from Init. It shows the spinning indicator if one is assigned, enables
 * physical closing, and starts the rotator and the LED animation. Leaving hides the indicator, and
 * Update does nothing.
 */
using SelfOrderableEventChain.Resumers;

namespace UI.FortuneWheelUI.States
{
    public class Acceleration : FortuneWheelState
    {
        public Acceleration(FortuneWheelData data) : base(data)
        {
        }

        public override void OnEnter()
        {
            if (Data.Window.StateSpinning != null)
            {
                Data.Window.StateSpinning.gameObject.SetActive(true);
            }

            Data.Window.SetPhysicalClosable(true);
            Data.Window.WheelRotator.StartRotation();
            Data.Window.LedsAnimator.Run();
        }

        public override void OnExit()
        {
            if (Data.Window.StateSpinning != null)
            {
                Data.Window.StateSpinning.gameObject.SetActive(false);
            }
        }

        public override void Update()
        {
        }

        public override void OnDarkVeilClick()
        {
            // Closing is the only exit offered while spinning. The event chain resumes only after
            // the close completes.
            Data.Window.Close(() =>
            {
                Data.Window.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            });
        }
    }
}
