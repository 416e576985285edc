using Welrafen.MCMU.GD;

namespace Events.UIEvents
{
    /// A start booster was picked in the select-level window (the start-boosters tutorial ends on it).
    public class SelectLevelBoosterSelected : UIEventBase
    {
        public readonly StartBoosterType Booster;

        public SelectLevelBoosterSelected(StartBoosterType booster)
        {
            Booster = booster;
        }
    }
}
