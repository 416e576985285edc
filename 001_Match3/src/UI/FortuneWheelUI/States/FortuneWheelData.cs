/*
 * Carries the wheel window that every state uses to reach its views, rotator and FSM.
 */
namespace UI.FortuneWheelUI.States
{
    public class FortuneWheelData
    {
        public FortuneWheelData(FortuneWheelUI window)
        {
            Window = window;
        }

        public FortuneWheelUI Window { get; }
    }
}
