using Match3;

namespace Analytics.Events
{
    public class StartGameEvent : BaseEvent
    {
        public const string START = "StartGameEvent.START";

        public readonly Match3ContextBase match3Context;

        public StartGameEvent(string type, Match3ContextBase match3Context) : base(type)
        {
            this.match3Context = match3Context;
        }
    }
}
