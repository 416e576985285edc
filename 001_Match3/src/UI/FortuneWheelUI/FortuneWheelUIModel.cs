using Welrafen.MCMU.GD;

namespace UI.FortuneWheelUI
{
    /// <summary>
    /// The chosen reward: the sector index that Deceleration stops the wheel on, and that sector's
    /// template.
    /// </summary>
    public class FortuneWheelUIModel
    {
        public int RewardIndex { get; set; }
        public FortuneWheelElementTemplate Template { get; set; }
    }
}
