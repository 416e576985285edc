/*
 * Two match-3 UI events: one carries a particle on/off flag, the other no data.
 */
namespace Events.UIEvents.Match3
{
    public class ChangeLastMovesParticleStatus : UIEventBase
    {
        public bool particlesActive = false;
    }
    
    public class ExitLevelConfirmed : UIEventBase
    {
    }
}
