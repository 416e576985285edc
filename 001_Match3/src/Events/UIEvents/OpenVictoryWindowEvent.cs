using Match3;
namespace Events.UIEvents
{
    public class OpenVictoryWindowEvent : UIEventBase
    {
        public readonly Match3ContextBase Context;

        public OpenVictoryWindowEvent(Match3ContextBase context)
        {
            Context = context;
        }
    }
}
